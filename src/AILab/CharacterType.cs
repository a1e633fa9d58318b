/*
 * Declares a character enum in AILab that has no named values.
 */
namespace AILab
{
    public enum CharacterType
    {
    }
}
