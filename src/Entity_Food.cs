/// <summary>
/// The Food sheet.
/// </summary>
public class Entity_Food : EntitySheet<Entity_Food.Param>
{
    [System.Serializable]
    public class Param
    {
        public string Name_Ja;
        public string Name_En;
        public int Category;
    }
}
