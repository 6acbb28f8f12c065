namespace Pelrira
{
    /// <summary>
    /// Settings shared by the whole suite. Lang picks the language of every message the runtime
    /// builds (the err* exceptions): Ja (0) gives Japanese, any other value English.
    /// The designer's Pelrira.Text.PelriraC derives from it and adds the designer's own members.
    /// </summary>
    public partial class PelriraC
    {
        /// <summary>Languages of the messages.</summary>
        public enum enmLang
        {
            Ja = 0,
            En = 1,
        }

        /// <summary>Language of the messages; Japanese until a program sets it.</summary>
        public static enmLang Lang = enmLang.Ja;
    }
}
