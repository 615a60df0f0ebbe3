using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.Interfaces.Platform;
using Android.Graphics.Drawables;
using Xamarin.Essentials;
using Application = Android.App.Application;
using Java.Net;
using Android.Webkit;
using Android.Content;
using SyreRa.Core.Entities.Extensions;
using Xamarin.Forms;
using SyreRa.Android.Renderers;

namespace SyreRa.Android.Platform
{
    public partial class CustomAlertHelper : ICustomAlertHelper
    {
    }
}
