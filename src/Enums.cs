/// <summary>
/// Shared enums; AccessTitleKind stores the char codes 'T' and 'A' as its underlying values.
/// </summary>
public enum NewlineType { CR, LF, CRLF }

public enum AccessTitleKind { Ticket = 'T', Season = 'A' }

public enum CapsChange
{
    AsIs = 0,
    AllLow = 1,
    FirstUp = 10,
    AllUp = 100
}
