using System;

namespace TalvaTix
{
    /// <summary>
    /// Who an actor is: a crew NPC, Amanda or the alien.
    /// </summary>
    [Serializable]
    public class ActorCharacter
    {
        public enum CharacterType { Crew, Amanda, Alien }

        public CharacterType Type;

        public bool IsNPC()
        {
            return Type == CharacterType.Crew;
        }
    }
}
