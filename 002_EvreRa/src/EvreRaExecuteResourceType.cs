/*
 * Numbers resource types as in the Windows resource directory; all values from 0 to 24 are named,
 * with Manifest the highest.
 */
using System;

namespace EvreRa
{
	public enum EvreRaExecuteResourceType
	{
		String = 6,
		Type13 = 13,
		Dialog = 5,
		Unknown = 0,
		Font = 8,
		Menu = 4,
		Icon = 3,
		Bitmap = 2,
		Cursor = 1,
		Manifest = 24,
		Html = 23,
		AniIcon = 22,
		AniCursor = 21,
		VXD = 20,
		PlugPlay = 19,
		Type18 = 18,
		DLGInclude = 17,
		Version = 16,
		Type15 = 15,
		GroupIcon = 14,
		GroupCursor = 12,
		MessageTable = 11,
		RCData = 10,
		Accelerator = 9,
		FontDir = 7,
	}
}
