namespace Phom
{
    /// <summary>
    /// Where a round runs: the play scene, or the computer-only test harness.
    /// </summary>
    public enum EnviromentType
    {
        Play,
        TestAI
    }
}
