/*
 * Maps command names to handlers and runs a typed line by splitting it on spaces and tabs, then
 * calling the handler named by its first word with the remaining words.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalvaTix.Utilities
{
    /// <summary>
    /// In-game debug console: a typed line names a command, the rest of its words are the values.
    /// </summary>
    public class DebugConsole : ExtendedBehavior
    {
        public delegate void CommandLineCommand(string[] values);

        private readonly Dictionary<string, CommandLineCommand> commands = new Dictionary<string, CommandLineCommand>();

        public void AddCommand(string name, CommandLineCommand command)
        {
            // Assigning through the indexer means registering a name again replaces the earlier
            // handler instead of throwing.
            commands[name] = command;
        }

        public void Run(string line)
        {
            // RemoveEmptyEntries drops runs of blanks, so "  go   1 " gives ["go", "1"].
            string[] words = line.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            // A blank or whitespace-only line yields no words and does nothing.
            if (words.Length == 0)
            {
                return;
            }
            CommandLineCommand command;
            // Names match exactly, with case, as the dictionary uses the default string comparer.
            if (commands.TryGetValue(words[0], out command))
            {
                // With no values after the name, the handler gets an empty array, not null.
                command(words.Skip(1).ToArray());
            }
            else
            {
                Debug.LogError(LogText.SystemError("Unknown console command: " + words[0]));
            }
        }
    }
}
