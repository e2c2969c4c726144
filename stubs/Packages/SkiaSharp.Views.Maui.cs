// Stands in for the NuGet package SkiaSharp.Views.Maui.Controls (not served here): a small stand-in
// written from the app's calls: UseSkiaSharp only; nothing draws here.
using Microsoft.Maui.Hosting;

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
    }
}
