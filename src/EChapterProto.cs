/// <summary>
/// Sub numbers under EServerMessage.ChapterCmd.
/// </summary>
public enum EChapterProto
{
    InfoReq = 1,
}
