// TDMemoryPointer is IOSystem's IOMemoryPointer: one view of a native block for both parts.
global using TDMemoryPointer = IOSystem.IOMemoryPointer;
