/*
 * Extends the contact record with BusinessName; nothing keeps it consistent with BusinessId.
 */
namespace CoreEntity.Entity
{
    public class ContactDocExt : ContactDoc
    {
        public ContactDocExt()
        { }

        private string _BusinessName;
        public string BusinessName { get => _BusinessName; set => _BusinessName = value; }
    }
}
