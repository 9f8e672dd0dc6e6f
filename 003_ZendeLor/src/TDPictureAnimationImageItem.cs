/*
 * Holds an animation image together with its memory record, and frees that record's native block
 * on release. Release clears the references it checks, so it can safely run more than once from
 * Dispose, OnDestroy or OnFinalize.
 */
namespace ZendeLor {
    class TDPictureAnimationImageItem : System.IDisposable {
        public TDPictureAnimationImage ImageItem;
        public TDAnimateMemory Memory;

        public TDPictureAnimationImageItem(TDPictureAnimationImage ImageItem, TDAnimateMemory Memory) {
            this.ImageItem = ImageItem;
            this.Memory = Memory;
        }
        void OnDestroy() {
            Release();
        }
        void OnFinalize() {
            Release();
        }

        // cleanup the memory block
        public unsafe void Release() {
            if (Memory != null) {
                TDAnimateMemory mem = Memory;
                ANIMATEMEMORY* reserved0 = mem.pMem;
                // After the free, pMem is nulled and MyFrames zeroed so the record holds no block,
                // and a later Release on the same record skips the free.
                if (reserved0 != null) {
                    Module1.free((void*)reserved0);
                    mem.pMem = null;
                    mem.MyFrames = 0;
                }
                Memory = null;
            }
            ImageItem = null;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                Release();
            }
            else {
                Release();
            }
        }

        public void Dispose() {
            Dispose(true);
            // Release has already run, so the runtime is told not to finalize this object.
            System.GC.SuppressFinalize(this);
        }
    }
}
