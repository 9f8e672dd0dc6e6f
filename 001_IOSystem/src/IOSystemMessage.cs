/*
 * Holds the settings, running totals and current-entry state for one file-system action, and
 * relays per-entry events to an IIOSystemMessage receiver. Each Set method begins with Clear and
 * then turns on only the flags its action uses, so calling one replaces whatever a previous action
 * left. The internal Directory and File event methods store the entry's name, source, destination
 * and find-data pointer here, call the receiver, and then drop the pointer. A receiver can
 * therefore read Name, Source or GetEntry during its callback. Errors are recorded in ErrorList
 * whether or not a receiver is set, and HasError reflects that list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IOSystem {
    public class IOSystemMessage {
        /// <summary>
        /// DirectoryError and FileError append to this list; only Clear empties it.
        /// </summary>
        private List<IOSystemError> MyErrorList;

        private IOFile MyFile;
        private IIOSystemMessage MyMessage;
        /// <summary>
        /// Find data of the entry being reported. It is non-null only while a callback runs,
        /// because it points to memory the caller supplied for that call.
        /// </summary>
        private unsafe _WIN32_FIND_DATAW* pData;
        private bool MyUseDirectoryBefore;
        private bool MyUseDirectoryAfter;
        private bool MyUseFileBefore;
        private bool MyUseFileWorking;
        private bool MyUseFileAfter;
        private bool MyUseSubSystem;
        private bool MyOverrideFile;
        private bool MyCombineDirectory;
        private bool MyBreak;
        private bool MyBreakWorking;
        private bool MyBreakSubSystem;
        /// <summary>
        /// The operation the flags describe; Clear resets it to Find.
        /// </summary>
        private IOSystemAction MyAction;
        private string MyName;
        private string MySource;
        private object MyDestination;
        private IOSystemError MyError;
        /// <summary>
        /// Counters and timing values for the action; this class only stores them and zeroes them
        /// in Clear.
        /// </summary>
        private int MyValueDirectoryCount;
        private int MyValueFileCount;
        private long MyValueFileSize;
        private long MyValueClusterSize;
        private long MyWorkMessageTime;
        private long MyWorkSize;

        public bool HasError {
            // Reads the list, not the single Error property, so it stays true until Clear even if
            // Error is set to null.
            get { return MyErrorList.Count != 0; }
        }

        public bool UseDirectoryBefore {
            get { return MyUseDirectoryBefore; }
            set { MyUseDirectoryBefore = value; }
        }

        public bool UseDirectoryAfter {
            get { return MyUseDirectoryAfter; }
            set { MyUseDirectoryAfter = value; }
        }

        public bool UseFileBefore {
            get { return MyUseFileBefore; }
            set { MyUseFileBefore = value; }
        }

        public bool UseFileWorking {
            get { return MyUseFileWorking; }
            set { MyUseFileWorking = value; }
        }

        public bool UseFileAfter {
            get { return MyUseFileAfter; }
            set { MyUseFileAfter = value; }
        }

        public bool UseSubSystem {
            get { return MyUseSubSystem; }
            set { MyUseSubSystem = value; }
        }

        public bool OverrideFile {
            get { return MyOverrideFile; }
            set { MyOverrideFile = value; }
        }

        public bool CombineDirectory {
            get { return MyCombineDirectory; }
            set { MyCombineDirectory = value; }
        }

        public bool Break {
            get { return MyBreak; }
            set { MyBreak = value; }
        }

        public bool BreakWorking {
            get { return MyBreakWorking; }
            set { MyBreakWorking = value; }
        }

        public bool BreakSubSystem {
            get { return MyBreakSubSystem; }
            set { MyBreakSubSystem = value; }
        }

        public IOSystemAction Action {
            get { return MyAction; }
            set { MyAction = value; }
        }

        public string Name {
            get { return MyName; }
            set { MyName = value; }
        }

        public string Source {
            get { return MySource; }
            set { MySource = value; }
        }

        public object Destination {
            get { return MyDestination; }
            set { MyDestination = value; }
        }

        public IOSystemError Error {
            get { return MyError; }
            set { MyError = value; }
        }

        public List<IOSystemError> ErrorList {
            get { return MyErrorList; }
        }

        public IOFile File {
            get { return MyFile; }
            set {
                // Null is replaced by a new IOFile, so this setter never leaves File null.
                if (value == null) {
                    MyFile = new IOFile();
                } else {
                    MyFile = value;
                }
            }
        }

        public IIOSystemMessage MessageObject {
            get { return MyMessage; }
            set {
                // Null is ignored, so through this setter a receiver can be swapped but not
                // removed.
                if (value != null) {
                    MyMessage = value;
                }
            }
        }

        public int ValueDirectoryCount {
            get { return MyValueDirectoryCount; }
            set { MyValueDirectoryCount = value; }
        }

        public int ValueFileCount {
            get { return MyValueFileCount; }
            set { MyValueFileCount = value; }
        }

        public long ValueFileSize {
            get { return MyValueFileSize; }
            set { MyValueFileSize = value; }
        }

        public long ValueClusterSize {
            get { return MyValueClusterSize; }
            set { MyValueClusterSize = value; }
        }

        public long WorkMessageTime {
            get { return MyWorkMessageTime; }
            set { MyWorkMessageTime = value; }
        }

        public long WorkSize {
            get { return MyWorkSize; }
            set { MyWorkSize = value; }
        }

        /// <summary>
        /// File is stored as given, without the null substitution the File setter applies.
        /// </summary>
        public IOSystemMessage(IIOSystemMessage Message, IOFile File) {
            MyErrorList = new List<IOSystemError>();
            MyFile = File;
            MyMessage = Message;
        }

        public IOSystemMessage(IIOSystemMessage Message) {
            MyErrorList = new List<IOSystemError>();
            MyFile = new IOFile();
            MyMessage = Message;
        }

        /// <summary>
        /// With no receiver this returns without even storing Name, Source or Destination.
        /// Otherwise the fields are set before the call so the receiver can read them through the
        /// properties and GetEntry. Afterwards pData is dropped, while Name, Source and Destination
        /// keep the last entry's values.
        /// </summary>
        internal unsafe void DirectoryBefore(string Name, string Source, object Destination, _WIN32_FIND_DATAW* Data) {
            IIOSystemMessage Message = MyMessage;
            if (Message == null) return;
            this.Name = Name;
            this.Source = Source;
            this.Destination = Destination;
            this.pData = Data;
            Message.IOMessageDirectoryBefore();
            this.pData = null;
        }

        /// <summary>
        /// Same sequence as DirectoryBefore, reported through IOMessageDirectoryAfter.
        /// </summary>
        internal unsafe void DirectoryAfter(string Name, string Source, object Destination, _WIN32_FIND_DATAW* Data) {
            IIOSystemMessage Message = MyMessage;
            if (Message == null) return;
            this.Name = Name;
            this.Source = Source;
            this.Destination = Destination;
            this.pData = Data;
            Message.IOMessageDirectoryAfter();
            this.pData = null;
        }

        /// <summary>
        /// The error is built and recorded before the receiver check, so ErrorList collects
        /// directory errors even with no receiver. The first argument is true here and false in
        /// FileError. Source must not be null, since TrimEnd is called on it; for example Data\Sub\
        /// is stored as Data\Sub.
        /// </summary>
        internal unsafe void DirectoryError(IOSystemErrorType Type, IOSystemAction Action, string Name, string Source, object Destination, _WIN32_FIND_DATAW* Data) {
            // Error is overwritten each time, so it holds only the latest error, while ErrorList
            // keeps them all.
            Error = new IOSystemError(true, Type, Action, Name, Source.TrimEnd('\\'), Destination);
            MyErrorList.Add(Error);
            IIOSystemMessage Message = MyMessage;
            if (Message != null) {
                this.Name = Name;
                this.Source = Source;
                this.Destination = Destination;
                // The receiver sees the untrimmed Source, while the recorded error holds the
                // trimmed one.
                this.pData = Data;
                Message.IOMessageDirectoryError(Error);
                this.pData = null;
            }
        }

        internal unsafe void FileBefore(string Name, string Source, object Destination, _WIN32_FIND_DATAW* Data) {
            IIOSystemMessage Message = MyMessage;
            if (Message == null) return;
            this.Name = Name;
            this.Source = Source;
            this.Destination = Destination;
            this.pData = Data;
            Message.IOMessageFileBefore();
            this.pData = null;
        }

        internal unsafe void FileAfter(string Name, string Source, object Destination, _WIN32_FIND_DATAW* Data) {
            IIOSystemMessage Message = MyMessage;
            if (Message == null) return;
            this.Name = Name;
            this.Source = Source;
            this.Destination = Destination;
            this.pData = Data;
            Message.IOMessageFileAfter();
            this.pData = null;
        }

        /// <summary>
        /// Passes the IOSystemWorking stage on to the receiver. SetCopy and SetShredder are the
        /// only Set methods that turn UseFileWorking on.
        /// </summary>
        internal unsafe void FileWorking(IOSystemWorking Type, string Name, string Source, object Destination, _WIN32_FIND_DATAW* Data) {
            IIOSystemMessage Message = MyMessage;
            if (Message == null) return;
            this.Name = Name;
            this.Source = Source;
            this.Destination = Destination;
            this.pData = Data;
            Message.IOMessageFileWorking(Type);
            this.pData = null;
        }

        /// <summary>
        /// Recorded like DirectoryError but with Source left untrimmed; it also becomes the current
        /// Error.
        /// </summary>
        internal unsafe void FileError(IOSystemErrorType Type, IOSystemAction Action, string Name, string Source, object Destination, _WIN32_FIND_DATAW* Data) {
            Error = new IOSystemError(false, Type, Action, Name, Source, Destination);
            MyErrorList.Add(Error);
            IIOSystemMessage Message = MyMessage;
            if (Message != null) {
                this.Name = Name;
                this.Source = Source;
                this.Destination = Destination;
                this.pData = Data;
                Message.IOMessageFileError(Error);
                this.pData = null;
            }
        }

        /// <summary>
        /// Returns every flag, counter and the action to their defaults and empties ErrorList, but
        /// keeps the receiver and the IOFile object itself. Each Set method relies on this to start
        /// blank.
        /// </summary>
        public unsafe void Clear() {
            UseDirectoryBefore = false;
            UseDirectoryAfter = false;
            UseFileBefore = false;
            UseFileWorking = false;
            UseFileAfter = false;
            UseSubSystem = false;
            OverrideFile = false;
            CombineDirectory = false;
            Break = false;
            BreakWorking = false;
            BreakSubSystem = false;
            Action = IOSystemAction.Find;
            this.Name = null;
            this.Source = null;
            this.Destination = null;
            this.Error = null;
            MyErrorList.Clear();
            ValueDirectoryCount = 0;
            ValueFileCount = 0;
            ValueFileSize = 0;
            ValueClusterSize = 0;
            WorkSize = 0;
            WorkMessageTime = 0;
            // pData is reset here as well, so GetEntry returns null after a Clear.
            this.pData = null;
            // MyFile must be non-null here. Position and size are zeroed only when a handle was
            // open; with no handle they keep their values.
            IOFile File = this.File;
            void* MyHandle = File.MyHandle;
            if (MyHandle != null) {
                Module1.CloseHandle(MyHandle);
                File.MyHandle = null;
                File.MyPosition = 0;
                File.MySize = 0;
            }
        }

        /// <summary>
        /// Null outside a callback; inside one, each call builds a new IOSystemEntry from the
        /// current Name, Source and find data.
        /// </summary>
        public unsafe IOSystemEntry GetEntry() {
            if (pData == null) return null;
            return new IOSystemEntry(this.Name, this.Source, pData);
        }

        /// <summary>
        /// The only Set method that can enable all four before and after flags; UseFileWorking
        /// stays off.
        /// </summary>
        public void SetFind(bool UseFileBefore, bool UseFileAfter, bool UseDirectoryBefore, bool UseDirectoryAfter, bool UseSubSystem) {
            Clear();
            this.Action = IOSystemAction.Find;
            this.UseFileBefore = UseFileBefore;
            this.UseFileAfter = UseFileAfter;
            this.UseDirectoryBefore = UseDirectoryBefore;
            this.UseDirectoryAfter = UseDirectoryAfter;
            this.UseSubSystem = UseSubSystem;
        }

        /// <summary>
        /// Only the after-events and the subdirectory flag can be chosen; before and working events
        /// stay off from Clear.
        /// </summary>
        public void SetValue(bool UseFileAfter, bool UseDirectoryAfter, bool UseSubSystem) {
            Clear();
            this.Action = IOSystemAction.Value;
            this.UseFileAfter = UseFileAfter;
            this.UseDirectoryAfter = UseDirectoryAfter;
            this.UseSubSystem = UseSubSystem;
        }

        /// <summary>
        /// Same choice of flags as SetValue, with the Delete action.
        /// </summary>
        public void SetDelete(bool UseFileAfter, bool UseDirectoryAfter, bool UseSubSystem) {
            Clear();
            this.Action = IOSystemAction.Delete;
            this.UseFileAfter = UseFileAfter;
            this.UseDirectoryAfter = UseDirectoryAfter;
            this.UseSubSystem = UseSubSystem;
        }

        /// <summary>
        /// Enables no before, after or working events; only OverrideFile, CombineDirectory and
        /// UseSubSystem come from the caller.
        /// </summary>
        public void SetMove(bool OverrideFile, bool CombineDirectory, bool UseSubSystem) {
            Clear();
            this.Action = IOSystemAction.Move;
            this.OverrideFile = OverrideFile;
            this.CombineDirectory = CombineDirectory;
            this.UseSubSystem = UseSubSystem;
        }

        /// <summary>
        /// UseFileWorking is forced on whatever the arguments, and WorkMessageTime is stored
        /// alongside it; directory events stay off.
        /// </summary>
        public void SetCopy(bool OverrideFile, bool CombineDirectory, bool UseFileBefore, bool UseFileAfter, bool UseSubSystem, long WorkMessageTime) {
            Clear();
            this.Action = IOSystemAction.Copy;
            this.OverrideFile = OverrideFile;
            this.CombineDirectory = CombineDirectory;
            this.UseFileBefore = UseFileBefore;
            this.UseFileWorking = true;
            this.UseFileAfter = UseFileAfter;
            this.UseSubSystem = UseSubSystem;
            this.WorkMessageTime = WorkMessageTime;
        }

        /// <summary>
        /// Like SetCopy, but OverrideFile and CombineDirectory stay false from Clear.
        /// </summary>
        public void SetShredder(bool UseFileBefore, bool UseFileAfter, bool UseSubSystem, long WorkMessageTime) {
            Clear();
            this.Action = IOSystemAction.Shredder;
            this.UseFileBefore = UseFileBefore;
            this.UseFileWorking = true;
            this.UseFileAfter = UseFileAfter;
            this.UseSubSystem = UseSubSystem;
            this.WorkMessageTime = WorkMessageTime;
        }
    }
}
