/*
 * Strips link blocks written as <url>...</url> from a string and turns each recognized block into
 * an sUrltext. Inside a block, a command prefix such as gps=, ui=, stui=, sui=, ft=, it=, eq=, mt=
 * or wor= is followed by &-separated numbers of one to six digits and a trailing part.
 * GetPatternUrlString builds the sUrltext for the first pattern that fits, and its content
 * replaces the command text. One entry point handles blocks recursively, one at a time from the
 * start; the other loops over all matches.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static partial class Urlidentifier
{
    /// <summary>
    /// The lazy match makes each block end at the nearest closing tag.
    /// </summary>
    private const string pattern_url = @"<url>(.*?)</url>";
    /// <summary>
    /// Capture group counts per pattern: gps 4, ui 3, stui 8, sui 3, and 2 each for ft, it, eq, mt
    /// and wor. The number passed with each pattern to GetPatternUrlString equals its count.
    /// </summary>
    private const string pattern_gps = @"\bgps=(\d{1,6})&(\d{1,6})&(\d{1,6})&(.*)\b";
    /// <summary>
    /// The leading \b keeps ui= from matching inside stui= or sui=, since there is no word boundary
    /// between two letters.
    /// </summary>
    private const string pattern_ui = @"\bui=(\d{1,6})&(\d{1,6})&(.*)\b";
    private const string pattern_store_ui = @"\bstui=(\d{1,6})&(\d{1,6})&(\d{1,6})&(\d{1,6})&(\d{1,6})&(\d{1,6})&(\d{1,6})&(.*)\b";
    private const string pattern_sui = @"\bsui=(\d{1,6})&(\d{1,6})&(.*)\b";
    private const string pattern_ft = @"\bft=(\d{1,6})&(.*)\b";
    private const string pattern_it = @"\bit=(\d{1,6})&(.*)\b";
    private const string pattern_eq = @"\beq=(\d{1,6})&(.*)\b";
    private const string pattern_mt = @"\bmt=(\d{1,6})&(.*)\b";
    private const string pattern_wor = @"\bwor=(\d{1,6})&(.*)\b";
    private const string pattern_under = @"_(.*)";
    private static readonly Regex reg_url = new Regex(pattern_url);
    private static readonly Regex reg_gps = new Regex(pattern_gps);
    private static readonly Regex reg_ui = new Regex(pattern_ui);
    private static readonly Regex reg_store_ui = new Regex(pattern_store_ui);
    private static readonly Regex reg_sui = new Regex(pattern_sui);
    private static readonly Regex reg_ft = new Regex(pattern_ft);
    private static readonly Regex reg_it = new Regex(pattern_it);
    private static readonly Regex reg_eq = new Regex(pattern_eq);
    private static readonly Regex reg_mt = new Regex(pattern_mt);
    private static readonly Regex reg_wor = new Regex(pattern_wor);
    private static readonly Regex reg_under = new Regex(pattern_under);

    /// <summary>
    /// Handles the first remaining block, then calls itself on the rewritten string, so the
    /// recursion depth equals the number of recognized blocks.
    /// </summary>
    private static void RecursionGetUrl(string source, List<sUrltext> urllist, out string result)
    {
        bool flag = true;
        sUrltext urltext = new sUrltext(false);
        result = source;
        Match match = reg_url.Match(source);
        // With no block left, result stays equal to the source.
        if (string.IsNullOrEmpty(match.Value))
            return;
        // Group 1 is the inner text: for <url>ft=12&Cave</url> it is ft=12&Cave, which pattern_ft
        // splits into 12 and Cave.
        string content = match.Groups[1].Value;

        // Patterns are tried in a fixed order, and the first success wins.
        if (GetPatternUrlString(reg_gps, match, 4, EUrlFunc.Navigation, out urltext))
        {
            content = reg_gps.Replace(content, urltext.content);
        }
        else if (GetPatternUrlString(reg_ui, match, 3, EUrlFunc.OpenUI, out urltext))
        {
            content = reg_ui.Replace(content, urltext.content);
        }
        else if (GetPatternUrlString(reg_store_ui, match, 8, EUrlFunc.OpenStoreUI, out urltext))
        {
            content = reg_store_ui.Replace(content, urltext.content);
        }
        else if (GetPatternUrlString(reg_sui, match, 3, EUrlFunc.OpenStageUI, out urltext))
        {
            content = reg_sui.Replace(content, urltext.content);
        }
        else if (GetPatternUrlString(reg_ft, match, 2, EUrlFunc.EnterStage, out urltext))
        {
            content = reg_ft.Replace(content, urltext.content);
        }
        else if (GetPatternUrlString(reg_it, match, 2, EUrlFunc.ItemInfo, out urltext))
        {
            content = reg_it.Replace(content, urltext.content);
        }
        else if (GetPatternUrlString(reg_eq, match, 2, EUrlFunc.EquipInfo, out urltext))
        {
            content = reg_eq.Replace(content, urltext.content);
        }
        else if (GetPatternUrlString(reg_mt, match, 2, EUrlFunc.MountInfo, out urltext))
        {
            content = reg_mt.Replace(content, urltext.content);
        }
        else if (GetPatternUrlString(reg_wor, match, 2, EUrlFunc.WarriorInfo, out urltext))
        {
            content = reg_wor.Replace(content, urltext.content);
        }
        else
        {
            // An unrecognized block ends the scan, so it and any later blocks stay in the text as
            // written.
            flag = false;
        }
        if (flag)
        {
            // index is the link's position in the list, the value InRect returns and OnNotify
            // looks up.
            urltext.index = urllist.Count;
            urllist.Add(urltext);
            // string.Replace swaps every identical copy of this block, so repeated identical
            // blocks become a single list entry.
            result = source.Replace(match.Value, content);
            source = result;
            RecursionGetUrl(source, urllist, out result);
        }
    }
    /// <summary>
    /// Never returns null; an empty list means result equals source.
    /// </summary>
    public static List<sUrltext> GetUrlTextRecursion(string source, out string result)
    {
        sUrltext urltext = new sUrltext(false);
        result = source;
        List<sUrltext> urllist = new List<sUrltext>();

        RecursionGetUrl(source, urllist, out result);
        return urllist;
    }

    /// <summary>
    /// Visits every block in one pass and returns null when there are no blocks or none is
    /// recognized.
    /// </summary>
    public static List<sUrltext> GetUrlText(string original, out string result)
    {
        result = original;
        MatchCollection matchs = reg_url.Matches(original);
        if (matchs.Count == 0)
            return null;
        List<sUrltext> urllist = new List<sUrltext>();
        sUrltext urltext;
        string content = string.Empty;
        for (int i = 0; i < matchs.Count; i++)
        {
            // An unrecognized block keeps its inner text as content, so its tags are still removed
            // from result.
            content = matchs[i].Groups[1].Value;
            if (GetPatternUrlString(reg_gps, matchs[i], 4, EUrlFunc.Navigation, out urltext))
            {
                urllist.Add(urltext);
                content = reg_gps.Replace(content, urltext.content);
            }
            else if (GetPatternUrlString(reg_ui, matchs[i], 3, EUrlFunc.OpenUI, out urltext))
            {
                urllist.Add(urltext);
                content = reg_ui.Replace(content, urltext.content);
            }
            else if (GetPatternUrlString(reg_store_ui, matchs[i], 8, EUrlFunc.OpenStoreUI, out urltext))
            {
                urllist.Add(urltext);
                content = reg_store_ui.Replace(content, urltext.content);
            }
            else if (GetPatternUrlString(reg_sui, matchs[i], 3, EUrlFunc.OpenStageUI, out urltext))
            {
                urllist.Add(urltext);
                content = reg_sui.Replace(content, urltext.content);
            }
            else if (GetPatternUrlString(reg_ft, matchs[i], 2, EUrlFunc.EnterStage, out urltext))
            {
                urllist.Add(urltext);
                content = reg_ft.Replace(content, urltext.content);
            }
            else if (GetPatternUrlString(reg_it, matchs[i], 2, EUrlFunc.ItemInfo, out urltext))
            {
                urllist.Add(urltext);
                content = reg_it.Replace(content, urltext.content);
            }
            else if (GetPatternUrlString(reg_eq, matchs[i], 2, EUrlFunc.EquipInfo, out urltext))
            {
                urllist.Add(urltext);
                content = reg_eq.Replace(content, urltext.content);
            }
            else if (GetPatternUrlString(reg_mt, matchs[i], 2, EUrlFunc.MountInfo, out urltext))
            {
                urllist.Add(urltext);
                content = reg_mt.Replace(content, urltext.content);
            }
            else if (GetPatternUrlString(reg_wor, matchs[i], 2, EUrlFunc.WarriorInfo, out urltext))
            {
                urllist.Add(urltext);
                content = reg_wor.Replace(content, urltext.content);
            }
            // Regex.Replace with a count of one swaps the first remaining url block for this block's
            // content on each pass.
            result = reg_url.Replace(result, content, 1);
        }

        if (urllist.Count == 0)
            return null;
        return urllist;
    }
}
