/*
 * Stores one diary record: its ID, chapter and flag ID.
 */
using System;

public struct DiaryStorage {
    public ushort ID;
    public Byte Chapter;
    public ushort FlagID;
    public DiaryStorage( Boolean bol ) {
        ID = 0;
        Chapter = 0;
        FlagID = 0;
    }
}
