namespace IOSystem {
    /// <summary>
    /// The file that an IOSystemMessage walk works on. Only what the library calls today is here:
    /// the open handle with its position and size, which Clear closes and resets, and Delete.
    /// </summary>
    public class IOFile {
        internal unsafe void* MyHandle;
        internal long MyPosition;
        internal long MySize;

        public IOFile() { }

        /// <summary>
        /// Deletes one file; false when it does not exist or cannot be deleted.
        /// </summary>
        public static bool Delete(string path) {
            return Module1.DeleteFileW(path) != 0;
        }
    }
}
