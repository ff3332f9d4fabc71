/*
 * Records a validation problem with its context object in a shared static list and logs it as an
 * error at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// A setup problem found by validation, kept with the object it concerns.
    /// </summary>
    public class ValidatorIssue
    {
        /// <summary>
        /// Shared by all callers; entries only accumulate, as nothing here removes them.
        /// </summary>
        public static readonly List<ValidatorIssue> Issues = new List<ValidatorIssue>();

        public string Message { get; private set; }
        public Object Context { get; private set; }

        public static ValidatorIssue CreateAndRegisterValidatorIssue(string message, Object context = null)
        {
            var issue = new ValidatorIssue { Message = message, Context = context };
            Issues.Add(issue);
            // The context goes to the log too, so the entry points at the object concerned.
            Debug.LogError(LogText.SystemError("Validation: " + message), context);
            return issue;
        }
    }
}
