using System.Text.RegularExpressions;

public static partial class Urlidentifier
{
    /// <summary>
    /// Tries one tag pattern on the content of a url block. Groups 1 to groupCount-1 are the
    /// numeric parameters (paramAy[0..]), group groupCount the display text; a display text that
    /// starts with an underscore is underlined and shown without it. The link's character range
    /// is where its display text will stand once the block is replaced by its content.
    /// </summary>
    private static bool GetPatternUrlString(Regex reg, Match urlMatch, int groupCount, EUrlFunc func, out sUrltext urltext)
    {
        urltext = new sUrltext(false);
        Group block = urlMatch.Groups[1];
        Match match = reg.Match(block.Value);
        if (!match.Success || match.Groups.Count <= groupCount)
            return false;

        for (int i = 1; i < groupCount && i - 1 < urltext.paramAy.Length; i++)
        {
            int value;
            if (int.TryParse(match.Groups[i].Value, out value))
                urltext.paramAy[i - 1] = value;
        }

        string text = match.Groups[groupCount].Value;
        Match under = reg_under.Match(text);
        if (under.Success && under.Index == 0)
        {
            urltext.isUnderLine = true;
            text = under.Groups[1].Value;
        }
        urltext.Func = func;
        urltext.content = text;
        urltext.CharFromindex = urlMatch.Index + match.Index;
        urltext.CharEndindex = urltext.CharFromindex + text.Length;
        return true;
    }
}
