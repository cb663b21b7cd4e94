namespace GrenadeGame.Globals
{
    /// <summary>
    /// The intro slides MenuCollection shows before the main menu, in order.
    /// </summary>
    public enum Intros
    {
        /// <summary>
        /// As the first value, this is also default(Intros).
        /// </summary>
        NorreNorPresents,
        DayOneSlide
    }
}
