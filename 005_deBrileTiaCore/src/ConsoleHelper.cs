using System.Text;

namespace de.BrileTia.Core
{
    /// <summary>
    /// A class that provides user interface helper methods for console applications.
    /// </summary>
    public static class ConsoleHelper
    {
        /// <summary>
        /// Clears the current row.
        /// </summary>
        public static void ClearCurrentRow()
        {
            // With redirected output a carriage return cannot erase the line, so a newline is
            // written instead.
            if (System.Console.IsOutputRedirected)
            {
                System.Console.WriteLine();
                return;
            }

            // Capacity is the buffer width plus room for the two carriage returns.
            StringBuilder sb = new StringBuilder(System.Console.BufferWidth + 3);
            sb.Append('\r');
            sb.Append(' ', System.Console.BufferWidth);
            sb.Append('\r');

            System.Console.Write(sb.ToString());
        }

        /// <summary>
        /// Writes the given string to the console with an indentation of 'x' spaces on each line.
        /// </summary>
        /// <param name="spaces">Spaces.</param>
        /// <param name="str">String.</param>
        public static void WriteIndented(int spaces, string str)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(str.Length);
			if (System.Console.IsOutputRedirected)
			{
				sb.Append(' ', spaces);
				System.Console.Write(sb.ToString() + str.Replace("\n", "\n" + sb.ToString()));
				System.Console.WriteLine();
				return;
			}
            // Available width is the console buffer width minus the indentation; a small buffer
            // makes this zero or negative.
            int width = System.Console.BufferWidth - spaces;
			StringBuilder wordBuffer = new StringBuilder(str.Length);
            // Go through all the chars of the string and print out the lines

            void PrintLine()
            {
                // Every printed line starts at column spaces through the cursor position, not by
                // padding the text.
                System.Console.CursorLeft = spaces;
                System.Console.WriteLine(sb);
                sb.Clear();
            }

            void AddWordToBuffer()
            {
                // Every word, the first included, is preceded by a space, so printed lines start
                // one column after the indent.
                sb.Append(' ');
                sb.Append(wordBuffer);
                wordBuffer.Clear();
            }

            // Start on a fresh row so that the CursorLeft positioning is not mixed with existing
            // text.
            if (System.Console.CursorLeft != 0)
            {
                System.Console.WriteLine();
            }
            // The extra iteration past the end flushes the last word and line.
            for (int i = 0; i < str.Length + 1; i++)
            {
                if (i == str.Length) // last character, done
                {
                    AddWordToBuffer();
					PrintLine();
                    return;  // simply return 
                }

                char c = str[i];

                // Skip \r as we are looking for \n
                if (c == '\r')
                    continue;

                // The text should be printed again if we see a line feed 
                if (c == '\n')
                {
                    AddWordToBuffer();
                    PrintLine();
                    continue;  // no adding of text
                }

                // The text should also be printed out if we are at the end of a line 

                if (sb.Length + wordBuffer.Length + 1 >= width) // +1 to leave space for a border
                {
                    // A word longer than the width would never fit, so it is printed on its own
                    // line even if it overflows.
                    if (sb.Length == 0)
                    {
                        // must append a word
                        AddWordToBuffer();
                    }
                    PrintLine();
				}

                if (str[i] == ' ')
                {
                    AddWordToBuffer();
                }
                else
                {
                    wordBuffer.Append(str[i]);
                }
            }
        }
    }
}
