namespace Fillwords.Utils.Share
{
    /// <summary>
    /// Sends an encoded screenshot with its text, link and subject through the platform's share.
    /// </summary>
    public interface IShareImageInterface
    {
        void ShareImage(byte[] image, string shareText, string shareLink, string subject);
    }
}
