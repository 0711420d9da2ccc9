namespace fenerfikstur
{
    public partial class _Default
    {
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
