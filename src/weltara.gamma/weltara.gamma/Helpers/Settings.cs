/*
 * Typed, persistent app settings kept in the Plugin.Settings store, each under its own property
 * name as the key. The defaults apply until a value is first written: ads on, conversion limited,
 * an empty JSON list of files, never converted, rate prompt never shown but allowed, and zero
 * opens.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace WeltaRa.Gamma.Helpers
{
    public static class Settings
    {
        private static ISettings AppSettings => CrossSettings.Current;

        public static bool HasAds
        {
            get => AppSettings.GetValueOrDefault(nameof(HasAds), true);
            set => AppSettings.AddOrUpdateValue(nameof(HasAds), value);
        }

        public static bool IsUnlimited
        {
            get => AppSettings.GetValueOrDefault(nameof(IsUnlimited), false);
            set => AppSettings.AddOrUpdateValue(nameof(IsUnlimited), value);
        }

        public static string FileList
        {
            // Holds a JSON array that MainViewModel deserializes into FileItem objects, so it must
            // stay valid JSON.
            get => AppSettings.GetValueOrDefault(nameof(FileList), "[]");
            set => AppSettings.AddOrUpdateValue(nameof(FileList), value);
        }

        public static DateTime LastConverted
        {
            // DateTime.MinValue stands for never.
            get => AppSettings.GetValueOrDefault(nameof(LastConverted), DateTime.MinValue);
            set => AppSettings.AddOrUpdateValue(nameof(LastConverted), value);
        }

        public static DateTime LastShowRateApp
        {
            get => AppSettings.GetValueOrDefault(nameof(LastShowRateApp), DateTime.MinValue);
            set => AppSettings.AddOrUpdateValue(nameof(LastShowRateApp), value);
        }

        public static int AppOpenCount
        {
            get => AppSettings.GetValueOrDefault(nameof(AppOpenCount), 0);
            set => AppSettings.AddOrUpdateValue(nameof(AppOpenCount), value);
        }

        public static bool CanShowRateApp
        {
            get => AppSettings.GetValueOrDefault(nameof(CanShowRateApp), true);
            set => AppSettings.AddOrUpdateValue(nameof(CanShowRateApp), value);
        }
    }
}
