// Stand-in for Android.Provider.ContactsContract: the contacts' content URI that an insert intent names.
namespace Android.Provider
{
    public static partial class ContactsContract
    {
        public static partial class Contacts
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/contacts");
        }
    }
}
