/// <summary>
/// The Novel sheet.
/// </summary>
public class Entity_Novel : EntitySheet<Entity_Novel.Param>
{
    [System.Serializable]
    public class Param
    {
        public string Method;
        public string Character;
        public string Text_Ja;
    }
}
