// Stand-in for Android.App.NotificationChannel (Mono.Android): a category of notifications (API 26+).
namespace Android.App
{
    /// <summary>
    /// A notification channel and its settings.
    /// </summary>
    public sealed class NotificationChannel : Java.Lang.Object
    {
        private bool _lights;
        private bool _vibration;
        private bool _showBadge = true;

        /// <summary>
        /// A channel <paramref name="id"/> shown to the user as <paramref name="name"/>.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        /// <summary>
        /// A channel <paramref name="id"/> shown to the user as <paramref name="name"/>.
        /// </summary>
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance)
            : this(id, name?.ToString(), importance)
        {
        }

        /// <summary>The id.</summary>
        public string Id { get; }

        /// <summary>The name the user sees.</summary>
        public string Name { get; }

        /// <summary>How strongly it interrupts.</summary>
        public NotificationImportance Importance { get; }

        /// <summary>The description the user sees.</summary>
        public string Description { get; set; }

        /// <summary>What its notifications show on the lock screen.</summary>
        public NotificationVisibility LockscreenVisibility { get; set; }

        /// <summary>Whether its notifications flash the light.</summary>
        public void EnableLights(bool lights) => _lights = lights;

        /// <summary>Whether its notifications vibrate.</summary>
        public void EnableVibration(bool vibration) => _vibration = vibration;

        /// <summary>Whether its notifications badge the app icon.</summary>
        public void SetShowBadge(bool showBadge) => _showBadge = showBadge;

        /// <summary>Whether its notifications flash the light.</summary>
        public bool ShouldShowLights() => _lights;

        /// <summary>Whether its notifications vibrate.</summary>
        public bool ShouldVibrate() => _vibration;

        /// <summary>Whether its notifications badge the app icon.</summary>
        public bool CanShowBadge() => _showBadge;
    }
}
