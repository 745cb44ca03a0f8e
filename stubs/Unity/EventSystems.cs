// Stand-in for Unity's event system (UnityEngine.EventSystems) and for the host's side of the
// player (EngineHost): the frame loop, the screen, and taps, typing, drags and native messages
// delivered as Unity's EventSystem and UnitySendMessage deliver them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
    }
}

namespace UnityEngine
{
    /// <summary>What the host does to the player: run frames, set the screen and the data folder,
    /// and pass the user's input and the phone's messages in.</summary>
    public static class EngineHost
    {
        /// <summary>Paced in real time when true; otherwise each frame waits for the web requests
        /// in flight and then advances the clock one frame, without sleeping.</summary>
        public static bool Realtime;

        public static string PersistentDataPath
        {
            get { return Application.s_persistentDataPath; }
            set
            {
                Application.s_persistentDataPath = value;
                PlayerPrefs.Forget();
            }
        }

        static float FrameTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); } }

        public static void SetScreen(int width, int height)
        {
            Screen.s_width = width;
            Screen.s_height = height;
            Screen.orientation = width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
        }

        public static void Step()
        {
            if (!Realtime) Networking.Net.WaitPending(TimeSpan.FromSeconds(10));
            Loop.Frame(FrameTime);
        }

        /// <summary>Runs frames for that many seconds of the player's clock.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            Stopwatch watch = Stopwatch.StartNew();
            double due = 0;
            do
            {
                Step();
                due += FrameTime;
                if (Realtime && watch.Elapsed.TotalSeconds < due) Thread.Sleep(TimeSpan.FromSeconds(due - watch.Elapsed.TotalSeconds));
            }
            while (Time.time < end - 1e-4f);
        }

        /// <summary>Destroys the scene (but for the objects kept) and drops everything scheduled,
        /// so that the player can be started again in the same process.</summary>
        public static void Reset(Func<GameObject, bool> keep)
        {
            Loop.UseContext();
            foreach (GameObject root in Scene.s_roots.ToArray())
            {
                if (!keep(root)) Scene.DestroyNow(root);
            }
            Loop.Clear();
            DG.Tweening.TweenRunner.Clear();
            Networking.Net.Clear();
            PlayerPrefs.Forget();
        }

        /// <summary>The active object of that name; "NAME#N" is the Nth of that name, depth first.</summary>
        public static GameObject Find(string name)
        {
            int index = 1;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
            GameObject found = Scene.ActiveObjects().Where(g => g.name == name).Skip(index - 1).FirstOrDefault();
            if (!found) throw new InvalidOperationException("No active object named " + name);
            return found;
        }

        static void Deliver<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.m_components.OfType<T>().ToArray();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers) Messages.Guard(() => call(h));
                return;
            }
        }

        /// <summary>A tap: pointer enter, down, up, click and exit, each to the nearest object up
        /// the hierarchy that handles it.</summary>
        public static void Tap(string name)
        {
            GameObject go = Find(name);
            PointerEventData data = new PointerEventData();
            Loop.UseContext();
            Deliver<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
            Deliver<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Deliver<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Deliver<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            Deliver<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        }

        /// <summary>Typing into an input field, ended as the user leaves it.</summary>
        public static void Type(string name, string text)
        {
            InputField input = Find(name).GetComponent<InputField>();
            Loop.UseContext();
            input.text = text;
            Messages.Guard(() => input.onEndEdit.Invoke(text));
        }

        /// <summary>A drag on a scroll view that leaves it at that vertical position (1 is the top).</summary>
        public static void Drag(string name, float y)
        {
            GameObject go = Find(name);
            PointerEventData data = new PointerEventData();
            Loop.UseContext();
            foreach (IBeginDragHandler h in go.m_components.OfType<IBeginDragHandler>().ToArray()) Messages.Guard(() => h.OnBeginDrag(data));
            ScrollRect scroll = go.GetComponent<ScrollRect>();
            Messages.Guard(() => scroll.verticalNormalizedPosition = y);
            foreach (IEndDragHandler h in go.m_components.OfType<IEndDragHandler>().ToArray()) Messages.Guard(() => h.OnEndDrag(data));
        }

        /// <summary>A message from the phone's native side, as UnitySendMessage sends it.</summary>
        public static void Send(string objectName, string method, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (!go) throw new InvalidOperationException("No active object named " + objectName);
            Loop.UseContext();
            go.SendMessage(method, arg ?? "");
        }

        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        public static void Quit() { Broadcast("OnApplicationQuit", null); }

        static void Broadcast(string message, object arg)
        {
            Loop.UseContext();
            foreach (MonoBehaviour mb in Scene.s_behaviours.ToArray())
            {
                if (mb && mb.m_awoken) Messages.Call(mb, message, arg, arg != null);
            }
        }

        /// <summary>The screen as text: every active object under the canvases, indented, with what
        /// it shows.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in Scene.ActiveObjects().Where(g => g.GetComponent<Canvas>() != null).ToArray()) Print(go, 0, sb);
            return sb.ToString();
        }

        static void Print(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.m_active) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_components)
            {
                switch (c)
                {
                    case Text t: sb.Append(" \"").Append(t.text).Append('"'); break;
                    case InputField f: sb.Append(" [input: ").Append(f.text).Append(']'); break;
                    case Toggle t: sb.Append(t.isOn ? " [on]" : " [off]"); break;
                    case Slider s: sb.Append(" [slider ").Append(s.value.ToString("0.##")).Append(']'); break;
                    case Image i when i.sprite: sb.Append(" <").Append(i.sprite.name).Append('>'); break;
                    case Vuplex.WebView.CanvasWebViewPrefab w when w.WebView != null: sb.Append(" [web ").Append(w.WebView.Url).Append(']'); break;
                }
            }
            sb.Append('\n');
            foreach (Transform child in go.transform.m_children) Print(child.gameObject, depth + 1, sb);
        }
    }
}
