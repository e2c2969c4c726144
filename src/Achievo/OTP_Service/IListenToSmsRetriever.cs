/*
 * Declares a call that starts SMS retriever listening, plus one event name.
 */
namespace ALNERIO.Achievo.OTP_Service
{
    public interface IListenToSmsRetriever
    {
        void ListenToSmsRetriever();
    }
    public enum Events
    {
        SmsRecieved
    }
}
