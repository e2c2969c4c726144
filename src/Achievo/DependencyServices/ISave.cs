/*
 * Declares platform contracts to save bytes under a file name, check free space, and show toasts.
 */
namespace ALNERIO.Achievo.DependencyServices
{
    public interface ISave
    {
        string Save(byte[] fileStream, string myfilename);
        bool isFreeSpaceAvailable();
    }
    public interface IToast
    {
        void ShowToastMsg(string msg);
    }
}
