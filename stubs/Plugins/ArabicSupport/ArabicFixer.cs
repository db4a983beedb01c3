// Replacement for the third-party ArabicSupport plugin's ArabicFixer (not available here), written from the game's
// callers: Arabic contextual shaping, lam-alef ligatures, tashkeel and Hindu digits, right-to-left visual order.
using System;
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    public class ArabicFixer
    {
        const char Lam = '\u0644', Tatweel = '\u0640';

        // Letter -> isolated presentation form and how many forms it has. The form to use is
        // Isolated + 0 (isolated), + 1 (final), + 2 (initial) or + 3 (medial).
        // Forms: 1 = joins on neither side (hamza), 2 = joins only to the letter before it, 4 = joins both ways.
        struct Shape
        {
            public char Isolated;
            public int Forms;
            public Shape(int isolated, int forms) { Isolated = (char)isolated; Forms = forms; }
        }

        static readonly Dictionary<char, Shape> Shapes = BuildShapes();

        // Alef variants that make a ligature after lam -> isolated ligature (final form is + 1).
        static readonly Dictionary<char, char> LamAlef = new Dictionary<char, char>
        {
            { '\u0622', '\uFEF5' }, { '\u0623', '\uFEF7' }, { '\u0625', '\uFEF9' }, { '\u0627', '\uFEFB' },
        };

        static readonly Dictionary<char, char> Mirrored = new Dictionary<char, char>
        {
            { '(', ')' }, { ')', '(' }, { '[', ']' }, { ']', '[' }, { '{', '}' }, { '}', '{' },
            { '<', '>' }, { '>', '<' }, { '\u00AB', '\u00BB' }, { '\u00BB', '\u00AB' },
        };

        static Dictionary<char, Shape> BuildShapes()
        {
            var map = new Dictionary<char, Shape>();
            // U+0621..U+063A and U+0641..U+064A appear in Presentation Forms-B in code point order starting
            // at U+FE80, each taking as many slots as it has forms; these strings give the form counts.
            int next = 0xFE80;
            AddRun(map, '\u0621', "12222424244444222244444444", ref next);
            AddRun(map, '\u0641', "4444444224", ref next);
            // Persian / Urdu letters, from Presentation Forms-A.
            map['\u067E'] = new Shape(0xFB56, 4); // peh
            map['\u0686'] = new Shape(0xFB7A, 4); // tcheh
            map['\u0698'] = new Shape(0xFB8A, 2); // jeh
            map['\u06A9'] = new Shape(0xFB8E, 4); // keheh
            map['\u06AF'] = new Shape(0xFB92, 4); // gaf
            map['\u06CC'] = new Shape(0xFBFC, 4); // farsi yeh
            return map;
        }

        static void AddRun(Dictionary<char, Shape> map, char first, string formCounts, ref int next)
        {
            for (int i = 0; i < formCounts.Length; i++)
            {
                int forms = formCounts[i] - '0';
                map[(char)(first + i)] = new Shape(next, forms);
                next += forms;
            }
        }

        static bool IsTashkeel(char c) { return (c >= '\u064B' && c <= '\u0652') || c == '\u0670'; }

        // Can this character connect to the letter after it / before it?
        static bool JoinsNext(char c) { Shape s; return c == Tatweel || (Shapes.TryGetValue(c, out s) && s.Forms == 4); }
        static bool JoinsPrev(char c) { Shape s; return c == Tatweel || (Shapes.TryGetValue(c, out s) && s.Forms >= 2); }

        static bool IsRtl(char c)
        {
            return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        // Characters whose runs keep their own left-to-right order: Latin (non-RTL) letters and all digits.
        static bool IsLtr(char c)
        {
            return (c >= '\u0660' && c <= '\u0669') || (c >= '\u06F0' && c <= '\u06F9') || (char.IsLetterOrDigit(c) && !IsRtl(c));
        }

        // Nearest non-tashkeel character from index i in direction step, or '\0'.
        static char Neighbour(string s, int i, int step)
        {
            for (i += step; i >= 0 && i < s.Length; i += step)
                if (!IsTashkeel(s[i])) return s[i];
            return '\0';
        }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            if (string.IsNullOrEmpty(str)) return str;
            if (useHinduNumbers)
            {
                var digits = str.ToCharArray();
                for (int i = 0; i < digits.Length; i++)
                    if (digits[i] >= '0' && digits[i] <= '9') digits[i] = (char)('\u0660' + (digits[i] - '0'));
                str = new string(digits);
            }
            bool hasArabic = false;
            foreach (char c in str)
                if (c != Tatweel && Shapes.ContainsKey(c)) { hasArabic = true; break; }
            if (!hasArabic) return str;

            string[] lines = ShapeLetters(str, showTashkeel).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i], cr = "";
                if (line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); cr = "\r"; }
                lines[i] = ToVisualOrder(line) + cr;
            }
            return string.Join("\n", lines);
        }

        // Replaces letters by their contextual forms (logical order is kept).
        static string ShapeLetters(string s, bool showTashkeel)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                Shape shape;
                if (IsTashkeel(c)) { if (showTashkeel) sb.Append(c); continue; }
                if (c == Tatweel || !Shapes.TryGetValue(c, out shape)) { sb.Append(c); continue; }

                bool joinPrev = JoinsPrev(c) && JoinsNext(Neighbour(s, i, -1));
                if (c == Lam)
                {
                    int j = i + 1;
                    while (j < s.Length && IsTashkeel(s[j])) j++;
                    char ligature;
                    if (j < s.Length && LamAlef.TryGetValue(s[j], out ligature))
                    {
                        sb.Append((char)(ligature + (joinPrev ? 1 : 0)));
                        if (showTashkeel) sb.Append(s, i + 1, j - i - 1); // marks on the lam follow the ligature
                        i = j;
                        continue;
                    }
                }
                bool joinNext = JoinsNext(c) && JoinsPrev(Neighbour(s, i, +1));
                int form = joinPrev ? (joinNext ? 3 : 1) : (joinNext ? 2 : 0);
                sb.Append((char)(shape.Isolated + form));
            }
            return sb.ToString();
        }

        // Reverses a line for a left-to-right renderer, keeping runs of Latin letters and digits (with the
        // spaces and punctuation between them) in their own order, and marks right after their letter.
        static string ToVisualOrder(string line)
        {
            bool rtl = false;
            foreach (char c in line) if (IsRtl(c)) { rtl = true; break; }
            if (!rtl) return line;

            var segments = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                int end = i + 1;
                if (IsLtr(line[i]))
                {
                    for (int k = end; k < line.Length && (IsLtr(line[k]) || !IsRtl(line[k])); k++)
                        if (IsLtr(line[k])) end = k + 1;
                    segments.Add(line.Substring(i, end - i));
                }
                else
                {
                    while (end < line.Length && IsTashkeel(line[end])) end++;
                    char mirror;
                    string cluster = line.Substring(i, end - i);
                    segments.Add(Mirrored.TryGetValue(line[i], out mirror) ? mirror + cluster.Substring(1) : cluster);
                }
                i = end;
            }
            segments.Reverse();
            return string.Concat(segments);
        }
    }
}
