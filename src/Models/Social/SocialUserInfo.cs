/*
 * Holds a social user's id, display name and picture URL, with equality and hashing based on the
 * id alone, so two instances for the same user compare equal whatever their names or pictures.
 */
namespace Fillwords.Models.Social
{
    public class SocialUserInfo
    {
        private string _id;
        private string _name;
        private string _profilePictureUrl;

        public SocialUserInfo(string id, string name = null, string profilePictureUrl = null)
        {
            _id = id;
            _name = name;
            _profilePictureUrl = profilePictureUrl;
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ProfilePictureUrl
        {
            get { return _profilePictureUrl; }
            set { _profilePictureUrl = value; }
        }

        /// <summary>
        /// Assumes other is non-null; the public overload below checks that first.
        /// </summary>
        protected bool Equals(SocialUserInfo other)
        {
            return string.Equals(_id, other._id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match is required, so a subclass instance never equals a base instance
            // with the same id.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((SocialUserInfo) obj);
        }

        public override int GetHashCode()
        {
            // The hash follows the settable Id, so change Id only on instances not held in hashed
            // collections.
            return _id != null ? _id.GetHashCode() : 0;
        }
    }
}
