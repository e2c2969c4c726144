// Stands in for the NuGet package Akavache (not served here): a small stand-in written from the app's
// calls. A real key/value store on disk: each key is one JSON file
// (Newtonsoft) under BlobCache.Folder.
//
// The calls return AsyncSubject<T>, which has an instance GetAwaiter(), and are instance methods of
// IBlobCache, because several app files await them or call them without `using Akavache;` or
// `using System.Reactive.Linq;`. The work is done at once, so a call that is never awaited still
// stores. GetObject of a missing key yields an observable that errors with KeyNotFoundException.
using System.Reactive;
using System.Reactive.Subjects;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Akavache
{
    public interface IBlobCache
    {
        AsyncSubject<Unit> InsertObject<T>(string key, T value);

        AsyncSubject<T> GetObject<T>(string key);

        AsyncSubject<Unit> Invalidate(string key);
    }

    public static class BlobCache
    {
        static string folder;

        /// <summary>
        /// The folder the caches keep their files in (each cache in a subfolder of its own). Set it
        /// before use; by default it is "Akavache" under the user's local application data, or under
        /// the temp folder when there is none.
        /// </summary>
        public static string Folder
        {
            get => folder ??= DefaultFolder();
            set => folder = value;
        }

        /// <summary>The name given to <see cref="Registrations.Start"/>.</summary>
        public static string ApplicationName { get; set; }

        public static IBlobCache UserAccount { get; } = new JsonFileBlobCache("UserAccount");

        static string DefaultFolder()
        {
            var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return Path.Combine(string.IsNullOrEmpty(root) ? Path.GetTempPath() : root, "Akavache");
        }
    }

    public static class Registrations
    {
        public static void Start(string applicationName)
        {
            BlobCache.ApplicationName = applicationName;
        }
    }

    /// <summary>The package's extension-method form, called as static methods by the app.</summary>
    public static class JsonSerializationMixin
    {
        public static AsyncSubject<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value) =>
            blobCache.InsertObject(key, value);

        public static AsyncSubject<T> GetObject<T>(this IBlobCache blobCache, string key) =>
            blobCache.GetObject<T>(key);
    }

    sealed class JsonFileBlobCache : IBlobCache
    {
        static readonly object Gate = new();
        static readonly JsonSerializerSettings Settings = new() { DateParseHandling = DateParseHandling.None };
        readonly string name;

        public JsonFileBlobCache(string name)
        {
            this.name = name;
        }

        public AsyncSubject<Unit> InsertObject<T>(string key, T value) => Run(() =>
        {
            var json = JsonConvert.SerializeObject(value, Settings);
            lock (Gate)
            {
                var file = FileFor(key);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, json);
            }

            return Unit.Default;
        });

        public AsyncSubject<T> GetObject<T>(string key) => Run(() =>
        {
            string json;
            lock (Gate)
            {
                var file = FileFor(key);
                if (!File.Exists(file))
                {
                    throw new KeyNotFoundException($"The given key '{key}' was not present in the cache.");
                }

                json = File.ReadAllText(file);
            }

            return JsonConvert.DeserializeObject<T>(json, Settings);
        });

        public AsyncSubject<Unit> Invalidate(string key) => Run(() =>
        {
            lock (Gate)
            {
                File.Delete(FileFor(key));
            }

            return Unit.Default;
        });

        /// <summary>The key, escaped, as the file name; a hash of it when that would be too long.</summary>
        string FileFor(string key)
        {
            ArgumentNullException.ThrowIfNull(key);
            var fileName = Uri.EscapeDataString(key);
            if (fileName.Length > 150)
            {
                fileName = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key)));
            }

            return Path.Combine(BlobCache.Folder, name, fileName + ".json");
        }

        static AsyncSubject<TResult> Run<TResult>(Func<TResult> work)
        {
            var subject = new AsyncSubject<TResult>();
            try
            {
                subject.OnNext(work());
                subject.OnCompleted();
            }
            catch (Exception ex)
            {
                subject.OnError(ex);
            }

            return subject;
        }
    }
}
