/// <summary>
/// The Achieve sheet.
/// </summary>
public class Entity_Achieve : EntitySheet<Entity_Achieve.Param>
{
    [System.Serializable]
    public class Param
    {
        public string Title_Ja;
        public string Caption_Ja;
    }
}
