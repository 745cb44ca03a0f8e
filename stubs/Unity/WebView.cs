// Stand-in for the 3D WebView plug-in (Vuplex.WebView): nothing is rendered; a web view fetches its
// page over HTTP and raises its events on the frame loop.
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Vuplex.WebView
{
    public enum DragMode { DragToScroll, DragWithinPage, Disabled }

    public enum ProgressChangeType { Started, Finished }

    public class ProgressChangedEventArgs : EventArgs
    {
        public ProgressChangeType Type { get; internal set; }
        public float Progress { get; internal set; }
    }

    public class UrlChangedEventArgs : EventArgs
    {
        public string Url { get; internal set; }
    }

    public interface IWebView
    {
        string Url { get; }
        event EventHandler<ProgressChangedEventArgs> LoadProgressChanged;
        event EventHandler<UrlChangedEventArgs> UrlChanged;
        void LoadUrl(string url);
        void Reload();
        void SetRenderingEnabled(bool enabled);
    }

    internal sealed class StandInWebView : IWebView
    {
        readonly CanvasWebViewPrefab m_owner;

        public StandInWebView(CanvasWebViewPrefab owner) { m_owner = owner; }

        public string Url { get; private set; }
        public bool RenderingEnabled { get; private set; } = true;

        public event EventHandler<ProgressChangedEventArgs> LoadProgressChanged;
        public event EventHandler<UrlChangedEventArgs> UrlChanged;

        /// <summary>Started and UrlChanged come on the next frame, Finished when the page arrives.</summary>
        public void LoadUrl(string url)
        {
            Url = url;
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.SendWebRequest();
            m_owner.StartCoroutineAnywhere(Load(request));
        }

        System.Collections.IEnumerator Load(UnityWebRequest request)
        {
            yield return null;
            LoadProgressChanged?.Invoke(this, new ProgressChangedEventArgs { Type = ProgressChangeType.Started, Progress = 0f });
            UrlChanged?.Invoke(this, new UrlChangedEventArgs { Url = request.url });
            while (!request.isDone) yield return null;
            if (request.result == UnityWebRequest.Result.Success)
            {
                LoadProgressChanged?.Invoke(this, new ProgressChangedEventArgs { Type = ProgressChangeType.Finished, Progress = 1f });
            }
            else
            {
                Debug.LogError("WebView failed to load " + request.url + ": " + request.error);
            }
        }

        public void Reload()
        {
            if (Url != null) LoadUrl(Url);
        }

        public void SetRenderingEnabled(bool enabled) { RenderingEnabled = enabled; }
    }

    public class CanvasWebViewPrefab : MonoBehaviour
    {
        public float Resolution = 1f;
        public float PixelDensity = 1f;
        public bool Native2DModeEnabled;
        public bool NativeOnScreenKeyboardEnabled;
        public DragMode DragMode;
        [NonSerialized] readonly TaskCompletionSource<bool> m_initialized = new TaskCompletionSource<bool>();

        public IWebView WebView { get; private set; }

        /// <summary>A new UI object holding a web view prefab.</summary>
        public static CanvasWebViewPrefab Instantiate()
        {
            return new GameObject("CanvasWebViewPrefab", true, false).AddComponent<CanvasWebViewPrefab>();
        }

        void Start()
        {
            WebView = new StandInWebView(this);
            m_initialized.TrySetResult(true);
        }

        public Task WaitUntilInitialized() { return m_initialized.Task; }

        /// <summary>The page loads on while the prefab's object is hidden, as a native view does.</summary>
        internal void StartCoroutineAnywhere(System.Collections.IEnumerator routine) { Loop.StartDetached(this, routine); }
    }
}
