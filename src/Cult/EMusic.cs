namespace Cult
{
    /// <summary>
    /// Gameplay music after a cutscene; the value is the AudioController.ChangeMusic2 counter.
    /// </summary>
    public enum EMusic
    {
        M2_SPACE = 2,
        M3_SPACE = 4,
        M4_SPACE = 6,
        M5_SPACE = 9,
        M6_SPACE = 10,
        M7_SPACE = 11,
        M8_SPACE = 13,
        M9_SPACE = 14
    }
}
