namespace AILab
{
    public enum CharacterType
    {
        BinhThuong
    }
}
