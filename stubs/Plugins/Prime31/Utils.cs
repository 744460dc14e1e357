// Stand-in for the Prime31 plug-ins' Utils: logObject writes an object (dictionaries and lists spelled out) to the log.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Prime31
{
    public static class Utils
    {
        public static void logObject(object obj)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, obj, 0);
            Debug.Log(sb.ToString());
        }

        static void Write(StringBuilder sb, object obj, int depth)
        {
            string pad = new string(' ', depth * 2);
            if (obj is IDictionary dict)
            {
                sb.Append("{\n");
                foreach (DictionaryEntry e in dict)
                {
                    sb.Append(pad).Append("  ").Append(e.Key).Append(": ");
                    Write(sb, e.Value, depth + 1);
                    sb.Append('\n');
                }
                sb.Append(pad).Append('}');
            }
            else if (obj is IEnumerable list && !(obj is string))
            {
                sb.Append("[\n");
                foreach (object item in list)
                {
                    sb.Append(pad).Append("  ");
                    Write(sb, item, depth + 1);
                    sb.Append('\n');
                }
                sb.Append(pad).Append(']');
            }
            else sb.Append(obj == null ? "null" : obj.ToString());
        }
    }
}
