// Stand-in for Voxel Busters Native Plugins' sharing (VoxelBusters.NativePlugins.Sharing): there is no mail service,
// so mail reports unavailable and a mail view closes at once.
namespace VoxelBusters.NativePlugins.Sharing
{
    public enum eShareResult { CLOSED }
    public delegate void SharingCompletion(eShareResult _result);

    public class MailShareComposer
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsHTMLBody { get; set; }
        public string[] ToRecipients { get; set; }
        public string[] CCRecipients { get; set; }
        public string[] BCCRecipients { get; set; }
    }

    public class SharingService
    {
        public bool IsMailServiceAvailable() => false;
        public void ShowView(MailShareComposer _composer, SharingCompletion _onCompletion) => _onCompletion?.Invoke(eShareResult.CLOSED);
    }
}
