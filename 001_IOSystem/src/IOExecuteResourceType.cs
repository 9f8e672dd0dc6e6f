using System;
using System.Drawing;

namespace IOSystem {
    /// <summary>
    /// Ressourcen sind unveränderlich, einfache auf byte basierende Datentypen, z.B. Strings, Menüstrukturen, Bilder, Icons, Bitmaps, Cursor usw.
    /// AniCursor und AniIcon: Bewegungscusor/Mausicons.
    /// Cursor: Cursor oder Bitmap für einen Hardwarecursor.
    /// Font:  Eine Bitmap oder ein Fontobjekt.
    /// Manifest inkludiert Abhängigkeiten, z.B. comctl.
    /// Plugplay:   Ressource für Plug-and-Play-Geräte.
    /// RCData: Rohdatenressource.
    /// VXD: Virtual Device Driver.
    /// Version File
    /// </summary>
    public enum IOExecuteResourceType : int {
        /// <summary>
        /// These are not flags: values are single ids and must not be combined. Unknown is zero and
        /// is therefore the default.
        /// </summary>
        Unknown = 0,
        Cursor = 1, //	Maus-Cursor
        Icon = 3,   //  Icon-Ressource
        Bitmap = 2, //	Bitmap-Ressource
        Menu = 4,   //	Menü-Ressource
        Dialog = 5, //	Dialogfeld-Ressource
        String = 6, //	Zeichenfolgentabellenressource
        FontDir = 7,//	Fontverzeichnis-Ressource
        Font = 8,   //	Font-Ressource
        Accelerator = 9,//	Beschleunigungstabellenressource
        RCData = 10,//	Mit Programm verknüpfte Rohdatenressource -> Daten
        MessageTable = 11,//	Nachrichttabellenressource
        /// <summary>
        /// Group ids are the base id plus 11: Cursor 1 gives 12 and Icon 3 gives 14.
        /// </summary>
        GroupCursor = 12,//	Maus-Cursor-Verzeichnisressource
        GroupIcon = 14, //	Icon-Verzeichnisressource
        /// <summary>
        /// Type13, Type15 and Type18 keep ids 13, 15 and 18 named, so every value from 0 to 24 has
        /// a member.
        /// </summary>
        Type13 = 13,
        Version = 16, //	Versionsressource
        DLGInclude = 17, //	Include-Datei für Dialoge
        Type15 = 15,
        PlugPlay = 19,  //  Ressource für Plug-and-Play-Geräte
        VXD = 20, //	VXD Virtual Device Driver
        Type18 = 18,
        AniCursor = 21, //	animierter Maus-Cursor
        AniIcon = 22, //	Animiertes Icon
        Html = 23,  //	HTML-Ressource
        Manifest = 24,   //	Manifest-Ressource
    }
}
