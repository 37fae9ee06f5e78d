namespace BelmeMex.Model
{
    /// <summary>
    /// An organisation as the organisation server stores it; the property names are also its JSON names.
    /// </summary>
    public class NewItemPage
    {
        public string OrgName { get; set; }
        public string email { get; set; }
        public string pwd { get; set; }
        public string issueFlag { get; set; }
        public string reuseFlag { get; set; }
        public string key_desc { get; set; }
    }
}
