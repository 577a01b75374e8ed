/*
 * Reindents a compact JSON string in one pass: brackets and commas start new lines at the current
 * nesting depth, colons get spaces around them, whitespace outside strings is dropped and quoted
 * text is copied unchanged.
 */
using System.Text;

namespace fastJSON
{
    internal static class Formatter
    {
        /// <summary>
        /// Kept per thread and set by every PrettyPrint call, so AppendIndent uses the spaces passed
        /// to the call running on its thread.
        /// </summary>
        [System.ThreadStatic]
        static string _indent = "   ";
        public static void AppendIndent(StringBuilder sb, int count)
        {
            // Writes the per-thread indent string count times; a count of 0 or less writes
            // nothing.
            for (; count > 0; count--) sb.Append(_indent);
        }

        public static string PrettyPrint(string input)
        {
            // Default indent is three spaces per level.
            return PrettyPrint(input, "   ");
        }
        public static string PrettyPrint(string input, string spaces)
        {
            _indent = spaces;
            StringBuilder output = new StringBuilder();
            int depth = 0;
            int j = input.Length;
            var arr = input.ToCharArray();
            for (int i = 0; i < j; ++i)
            {
                char ch = arr[i];
                // The string loop ends with ch on the closing quote, which the switch then appends
                // through its default case.
                if (ch == '"')// copy quoted text as it is
                {
                    bool inString = true;
                    while (inString)
                    {
                        output.Append(ch);
                        ch = arr[++i];
                        // A backslash copies the next character too, so an escaped quote does not
                        // end the string.
                        if (ch == '\\')
                        {
                            output.Append(ch);
                            ch = arr[++i];
                        }
                        else if (ch == '"')
                            inString = false;
                    }
                }
                switch (ch)
                {
                    case '[':
                    case '{':
                        output.Append(ch);
                        output.AppendLine();
                        AppendIndent(output, ++depth);
                        break;
                    case ']':
                    case '}':
                        output.AppendLine();
                        // Depth drops before indenting, so a closing bracket lines up with the
                        // line that opened it.
                        AppendIndent(output, --depth);
                        output.Append(ch);
                        break;
                    case ',':
                        output.Append(ch);
                        output.AppendLine();
                        AppendIndent(output, depth);
                        break;
                    case ':':
                        output.Append(" : ");
                        break;
                    default:
                        if (!char.IsWhiteSpace(ch))// remove extra whitespace
                            output.Append(ch);
                        break;
                }
            }
            // For {"a":1} with the default indent the result is {, a newline, three spaces, "a" :
            // 1, a newline and }.
            return output.ToString();
        }
    }
}
