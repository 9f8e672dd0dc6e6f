// Stands in for the C++/CLI module class (<Module>) of ZendeLor: the C runtime's malloc and free,
// which IOSystem's stand-in already provides over .NET.
global using Module1 = IOSystem.Module1;
