using System;
using System.Text;

namespace wt1c.BellaVik
{
    public class webhelper
    {
        // names and values as an application/x-www-form-urlencoded body: n1=v1&n2=v2
        public static string encodeParameters(string[] names, string[] values)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < names.Length; i++)
            {
                if (i > 0) sb.Append('&');
                sb.Append(encode(names[i]));
                sb.Append('=');
                sb.Append(encode(values[i]));
            }
            return sb.ToString();
        }

        private static string encode(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(text == null ? "" : text))
            {
                if ((b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9') || b == '-' || b == '_' || b == '.' || b == '*')
                    sb.Append((char)b);
                else if (b == ' ')
                    sb.Append('+');
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
