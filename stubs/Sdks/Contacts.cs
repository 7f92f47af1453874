// Stands in for Xamarin.Mobile's Xamarin.Contacts: the address book is read from a small JSON file that the device
// names in AddressBook.ContactsFile, e.g. [{"name": "Ana", "phones": ["600111222"], "emails": ["ana@example.com"]}].
// No file means an empty address book.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content;

namespace Xamarin.Contacts
{
    public class AddressBook : IEnumerable<Contact>
    {
        /// <summary>Path of the JSON file holding the device's contacts; set by the device.</summary>
        public static string ContactsFile;

        public AddressBook(Context context) { }

        public IEnumerator<Contact> GetEnumerator()
        {
            List<Contact> contacts = new List<Contact>();
            if (ContactsFile == null || !File.Exists(ContactsFile)) return contacts.GetEnumerator();
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(ContactsFile)))
            {
                foreach (JsonElement c in doc.RootElement.EnumerateArray())
                {
                    contacts.Add(new Contact
                    {
                        DisplayName = c.TryGetProperty("name", out JsonElement name) ? name.GetString() : null,
                        Phones = Strings(c, "phones").Select(n => new Phone { Number = n }).ToList(),
                        Emails = Strings(c, "emails").Select(a => new Email { Address = a }).ToList()
                    });
                }
            }
            return contacts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        static List<string> Strings(JsonElement contact, string key)
        {
            return contact.TryGetProperty(key, out JsonElement list) ? list.EnumerateArray().Select(e => e.GetString()).ToList() : new List<string>();
        }
    }

    public class Contact
    {
        public string DisplayName { get; internal set; }
        public IEnumerable<Phone> Phones { get; internal set; }
        public IEnumerable<Email> Emails { get; internal set; }
    }

    public class Phone
    {
        public string Number { get; internal set; }
    }

    public class Email
    {
        public string Address { get; internal set; }
    }
}
