/*
 * Checks that a LocalStorageDocument holding a list of phone numbers comes back from LiteDB with
 * its sync time and contents, and that FullContact.Clone copies the address and phone list only
 * when asked for a deep copy, sharing them otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiteDB;
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Contacts;
using SyreRa.Core.Entities.Shared;
using Xunit;

namespace SyreRa.Tests.Entities
{
    /// <summary>
    /// Typed documents are kept in LiteDB as they are, and contacts are edited on deep copies.
    /// </summary>
    public class LocalDocumentTests
    {
        [Fact]
        public void LocalStorageDocumentRoundTripsThroughLiteDb()
        {
            var synced = new DateTime(2024, 3, 5, 8, 30, 0, DateTimeKind.Utc);
            // The database lives on a MemoryStream, so nothing is written to disk and each run
            // starts empty.
            using var database = new LiteDatabase(new MemoryStream());
            var collection = database.GetCollection<LocalStorageDocument<List<ContactPhoneNumber>>>("contacts_001");

            collection.Insert(new LocalStorageDocument<List<ContactPhoneNumber>>
            {
                LastSyncedDateTime = synced,
                ObjectToSave = new List<ContactPhoneNumber> { new ContactPhoneNumber { PhoneId = 3, PhoneNumber = "555-0100" } }
            });
            var stored = collection.FindAll().Single();

            // The time is turned back to UTC before comparing, so the check holds whatever
            // DateTimeKind the value is read back with.
            Assert.Equal(synced, stored.LastSyncedDateTime.ToUniversalTime());
            Assert.Equal("555-0100", stored.ObjectToSave.Single().PhoneNumber);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ContactCloneSharesItsPartsOnlyWhenShallow(bool deepCopy)
        {
            var contact = new FullContact
            {
                FirstName = "Ann",
                Address = new Address { City = "Leeds" },
                PhoneNumbers = new List<ContactPhoneNumber> { new ContactPhoneNumber { PhoneNumber = "555-0100" } }
            };

            // The clone's address and first phone number are changed, and the original then shows
            // whether those parts were shared.
            var clone = contact.Clone(deepCopy);
            clone.Address.City = "York";
            clone.PhoneNumbers[0].PhoneNumber = "555-0199";

            Assert.Equal("Ann", clone.FirstName);
            // With a shallow copy the clone and the contact hold the same Address and list, so
            // York reaches the original; a deep copy leaves Leeds.
            Assert.Equal(deepCopy ? "Leeds" : "York", contact.Address.City);
            Assert.Equal(deepCopy ? "555-0100" : "555-0199", contact.PhoneNumbers[0].PhoneNumber);
        }
    }
}
