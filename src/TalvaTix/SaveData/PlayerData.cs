namespace TalvaTix.SaveData
{
    /// <summary>
    /// Player settings kept across profiles and runs.
    /// </summary>
    public class PlayerData
    {
        /// <summary>
        /// Empty on first start.
        /// </summary>
        public string Language;
        public bool AcceptedPrivacyPolicy;
    }
}
