/// <summary>
/// The Character sheet.
/// </summary>
public class Entity_Character : EntitySheet<Entity_Character.Param>
{
    /// <summary>
    /// Serializable so Unity stores these rows in the asset's Sheet lists, one object per row.
    /// </summary>
    [System.Serializable]
    public class Param
    {
        public string Name_Ja;
        public string Name_En;
        public string Caption_Ja;
        public int LikeFood;
        public int DisLikeFood;
    }
}
