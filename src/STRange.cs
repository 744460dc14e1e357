/// <summary>
/// Critical-star ranks a newly gained warrior can come with (0 is none).
/// </summary>
public enum STRange : byte
{
    CriticalStar_Master = 1,
    CriticalStar_Epic = 2,
}
