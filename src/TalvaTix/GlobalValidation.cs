/*
 * Each failed check registers a ValidatorIssue, pointed at the asset at fault where there is one.
 * A missing settings asset or level flow ends the run early, since the later checks read through
 * them.
 */
namespace TalvaTix
{
    /// <summary>
    /// Project-wide checks: the global settings, their level flow and its campaign levels.
    /// </summary>
    public static class GlobalValidation
    {
        public static void AssertVariableDataIsValid()
        {
            var settings = MendelTools.GlobalGameSettings;
            if (settings == null)
            {
                ValidatorIssue.CreateAndRegisterValidatorIssue("GlobalGameSettings is missing from Resources");
                return;
            }
            if (settings.LevelFlow == null)
            {
                ValidatorIssue.CreateAndRegisterValidatorIssue("GlobalGameSettings has no LevelFlow", settings);
                return;
            }
            for (int i = 0; i < settings.LevelFlow.MainCampaign.Count; i++)
            {
                var level = settings.LevelFlow.MainCampaign[i];
                // A null entry and a level with an empty Scenes list are reported alike.
                if (level == null || level.Scenes.Count == 0)
                {
                    // The level number is 1-based, as in LevelFlow.GetLevelIndexByName, so entry 0
                    // is reported as level 1.
                    ValidatorIssue.CreateAndRegisterValidatorIssue("Main campaign level " + (i + 1) + " names no scene", settings.LevelFlow);
                }
            }
        }
    }
}
