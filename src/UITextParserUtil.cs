/*
 * Rewrites text containing self-closing tags such as <t=Hi,c=2/> into display text. ParseString
 * strips each match's brackets, splits its content on commas and picks a Tag class by tag name. It
 * then replaces the tag text with the Tag's Text, optionally coloured from Color_Ay. Unknown tags,
 * or tags yielding empty text, are replaced by themselves coloured light red. ParseCheck uses the
 * same pattern to detect tags.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Text;

public static class UITextParserUtil
{
    /// <summary>
    /// Matches '&lt;', one or more characters other than '/' and '&gt;', then '/&gt;'.
    /// </summary>
    public const string TAG_MATCH_PATTERN = @"<[^/>]+/>";

    ///<summary>
    ///檢查查來源字串是否有括號<></>包覆
    ///傳回:是否有</>
    ///<param name="inputstr">輸入欲確認的字串</param>
    ///</summary>
    public static bool ParseCheck(string inputstr)
    {

        MatchCollection mt = Regex.Matches(inputstr, TAG_MATCH_PATTERN);

        return mt.Count > 0;

    }

    ///<summary>
    ///解析目標字串，將目標字串依參數字串替換
    ///傳回替換後字串
    ///<param name="inputstr">傳入來源字串</param>
    ///</summary>
    public static string ParseString(string inputstr)
    {

        StringBuilder message = new StringBuilder(inputstr);

        MatchCollection mt = Regex.Matches(inputstr, TAG_MATCH_PATTERN);

        for (int i = 0; i < mt.Count; ++i)
        {

            Match m = (Match)mt[i];

            //擷取符合配對的字串，去掉前後的<>符號
            string value = m.Value.Trim().Substring(1, m.Value.Length - 3);

            string[] tokens = value.Split(',');
            //保險起見，將第一個字串統一轉為小寫
            string tagname = tokens[0].ToLower();
            string[] attrib = tagname.Split('=');

            string[] attribOut = tokens;

            // A first token without '=', as in "<n,c=3/>", is only the name and is removed. With
            // '=', as in "t=Hi", all tokens are passed, so the first pair is parsed too.
            if (attrib.Length == 1)
            {//該Tag沒有屬性
                attribOut = new string[tokens.Length - 1];
                System.Array.Copy(tokens, 1, attribOut, 0, attribOut.Length);
            }
            else if (attrib.Length == 2)
            { //該Tag有屬性
                tagname = attrib[0].ToLower();
            }
            else
            {//發生異常
                D.error("First token has problem:" + tagname);
                continue;
            }

            Tag tag = null;
            switch (tagname)
            {
                case "n":
                    // NameTag receives every token, but the name token matches neither "t" nor "c"
                    // and is ignored.
                    tag = new NameTag(tokens);
                    break;
                case "t":
                    tag = new Tag(attribOut);
                    break;
                case "f":
                    tag = new DynamicEvntTag(attribOut);
                    break;
            }

            string result = string.Empty;
            if (tag != null && !string.IsNullOrEmpty(tag.Text))
            {
                result = tag.Text;
            }
            else
            {
                result = GColor.FormatHtmlColor(GColor.LightRed, m.Value);
            }

            //最終回傳結果：以解析出來的結果文字，取代客戶端讀表進來的文字
            message.Replace(m.Value, result);

        }


        return message.ToString();

    }

    private class Tag
    {
        protected static readonly Color[] Color_Ay =
        {  GColor.Game_Color_1 , GColor.LightRed , GColor.PureBlue,  GColor.PureGreen , GColor.PeachPink,
            GColor.Game_Color_93 , GColor.ParserOrange , GColor.ParserGreen , GColor.ParserBlue , GColor.ParserGold , GColor.ParserPurple
        };


        protected static readonly int COLOR_AY_LENGTH = Color_Ay.Length;


        /// <summary>
        /// 顯示的文字
        /// </summary>
        protected string mText = string.Empty;

        /// <summary>
        /// 顏色ID，預設為0
        /// </summary>
        protected int mColorIdx = 0;

        /// <summary>
        /// Keys are case-sensitive, since only the tag name was lowercased. An unparsable or
        /// out-of-range colour index is logged and reset to 0.
        /// </summary>
        public Tag(string[] tokens)
        {
            int iMax = tokens.Length;
            for (int i = 0; i < iMax; i++)
            {
                string token = tokens[i];
                string[] tmp = token.Split('=');

                //決定是Tag的類型
                switch (tmp[0])
                {
                    case "t":
                        mText = tmp[1];
                        break;
                    case "c":
                        if (!int.TryParse(tmp[1], out mColorIdx))
                        {
                            D.error("Error Color Index=" + mColorIdx);
                            mColorIdx = 0;
                        }

                        if (mColorIdx < 0 || mColorIdx >= COLOR_AY_LENGTH)
                        {
                            D.error("Error Color Index=" + mColorIdx);
                            mColorIdx = 0;
                        }
                        break;

                }
            }

        }

        /// <summary>
        /// 顯示的文字，如果有加上Hex Tag則會一並塞進去，一併回傳
        /// </summary>
        public string Text
        {
            get
            {
                // Index 0 means uncoloured, so Color_Ay[0] is never applied; "Hi" with index 2
                // gets the third colour.
                if (string.IsNullOrEmpty(mText) || mColorIdx == 0)
                    return mText;

                return GColor.FormatHtmlColor(Color_Ay[mColorIdx], mText);
            }
        }


        public virtual void OnClick() { }

        public virtual void OnTooltip(bool show) { }
    }

    private class NameTag : Tag
    {
        public NameTag(string[] tokens)
            : base(tokens)
        {
            //玩家的名稱
            mText = Singleton<GPlayerData>.Inst.Name;
        }
    }
    private class DynamicEvntTag : Tag
    {
        /// <summary>
        /// Adds nothing to Tag, so "f" tags render as "t" tags do.
        /// </summary>
        public DynamicEvntTag(string[] tokens)
            : base(tokens)
        {
        }
    }

}
