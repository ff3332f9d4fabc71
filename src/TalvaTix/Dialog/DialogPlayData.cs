using Articy.Mendel;

namespace TalvaTix.Dialog
{
    /// <summary>
    /// The dialogue that the DialogPlayer is playing.
    /// </summary>
    public class DialogPlayData
    {
        public Dialogue Dialogue { get; private set; }

        public DialogPlayData(Dialogue dialogue)
        {
            Dialogue = dialogue;
        }
    }
}
