// Stand-in for the maker's ITask: a task control that a web application page hosts.
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public interface ITask
    {
        string ID { get; set; }
        string Title { get; set; }
    }
}
