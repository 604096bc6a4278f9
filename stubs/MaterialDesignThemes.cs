// Stand-in for the MaterialDesignThemes.Wpf library (not served here): only the members that the
// program calls. PackIcon draws nothing (the icon art is not rebuilt); the snackbar queue and the
// popup box work.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Only the kinds the program names are listed, so their numeric values differ from those in
    /// the library's much larger enum.
    /// </summary>
    public enum PackIconKind
    {
        Certificate,
        Close,
        ContentCopy,
        FullscreenExit,
        GoogleController,
        Pause,
        PauseCircle,
        Play,
        PlayCircle,
        SecurityLock,
        WindowMaximize,
        WindowMinimize,
        WindowRestore,
    }

    /// <summary>An icon by name; renders blank.</summary>
    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconKind), typeof(PackIcon), new PropertyMetadata(default(PackIconKind)));

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        /// <summary>
        /// Kind is stored but never drawn, because this class has no template or render code. The
        /// icon stays blank, unlike the library's PackIcon, which draws the named icon.
        /// </summary>
        public PackIcon()
        {
            Width = 16;
            Height = 16;
        }
    }

    /// <summary>One queued snackbar message.</summary>
    public class SnackbarMessage
    {
        public object Content { get; init; }
        public object ActionContent { get; init; }
        public Action<object> ActionHandler { get; init; }
        public object ActionArgument { get; init; }
        public TimeSpan Duration { get; init; }
    }

    /// <summary>Messages waiting for a <see cref="Snackbar"/>; any thread may enqueue.</summary>
    public class SnackbarMessageQueue
    {
        private readonly TimeSpan _messageDuration;
        private readonly LinkedList<SnackbarMessage> _pending = new LinkedList<SnackbarMessage>();

        /// <summary>Raised when a message is queued (false) or the queue is cleared (true).</summary>
        public event EventHandler<bool> Changed;

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            _messageDuration = messageDuration;
        }

        public void Enqueue(object content, object actionContent, Action<object> actionHandler, object actionArgument,
            bool promote, bool neverConsiderToBeDuplicate, TimeSpan? durationOverride = null)
        {
            lock (_pending)
            {
                if (!neverConsiderToBeDuplicate)
                    foreach (var queued in _pending)
                        if (Equals(queued.Content, content) && Equals(queued.ActionContent, actionContent))
                            return;
                var message = new SnackbarMessage
                {
                    Content = content,
                    ActionContent = actionContent,
                    ActionHandler = actionHandler,
                    ActionArgument = actionArgument,
                    Duration = durationOverride ?? _messageDuration
                };
                if (promote) _pending.AddFirst(message); else _pending.AddLast(message);
            }
            Changed?.Invoke(this, false);
        }

        /// <summary>Drops every waiting message and the one on show.</summary>
        public void Clear()
        {
            lock (_pending) _pending.Clear();
            Changed?.Invoke(this, true);
        }

        /// <summary>The next message to show, or null.</summary>
        public SnackbarMessage TakeNext()
        {
            lock (_pending)
            {
                if (_pending.Count == 0) return null;
                var first = _pending.First.Value;
                _pending.RemoveFirst();
                return first;
            }
        }
    }

    /// <summary>Shows the messages of its queue one after another, each with its action button.</summary>
    [TemplatePart(Name = "PART_ActionButton", Type = typeof(Button))]
    public class Snackbar : Control
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar),
            new PropertyMetadata(null, (d, e) => ((Snackbar)d).OnQueueChanged(e.OldValue as SnackbarMessageQueue, e.NewValue as SnackbarMessageQueue)));

        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            nameof(Message), typeof(SnackbarMessage), typeof(Snackbar), new PropertyMetadata(null));

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive), typeof(bool), typeof(Snackbar), new PropertyMetadata(false));

        private readonly DispatcherTimer _timer = new DispatcherTimer();

        static Snackbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Snackbar), new FrameworkPropertyMetadata(typeof(Snackbar)));
        }

        public Snackbar()
        {
            _timer.Tick += (s, e) => ShowNext();
        }

        public SnackbarMessageQueue MessageQueue
        {
            get => (SnackbarMessageQueue)GetValue(MessageQueueProperty);
            set => SetValue(MessageQueueProperty, value);
        }

        /// <summary>The message on show, or null.</summary>
        public SnackbarMessage Message
        {
            get => (SnackbarMessage)GetValue(MessageProperty);
            private set => SetValue(MessageProperty, value);
        }

        /// <summary>True while a message is on show.</summary>
        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            private set => SetValue(IsActiveProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_ActionButton") is Button action)
                action.Click += (s, e) =>
                {
                    var shown = Message;
                    ShowNext();
                    shown?.ActionHandler?.Invoke(shown.ActionArgument);
                };
        }

        private void OnQueueChanged(SnackbarMessageQueue oldQueue, SnackbarMessageQueue newQueue)
        {
            if (oldQueue != null) oldQueue.Changed -= Queue_Changed;
            if (newQueue != null) newQueue.Changed += Queue_Changed;
            ShowNext();
        }

        private void Queue_Changed(object sender, bool cleared)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // A cleared queue also takes down the message on show.
                if (cleared || Message == null) ShowNext();
            }));
        }

        private void ShowNext()
        {
            _timer.Stop();
            Message = MessageQueue?.TakeNext();
            IsActive = Message != null;
            if (Message == null) return;
            _timer.Interval = Message.Duration;
            _timer.Start();
        }
    }

    /// <summary>A button that opens its content in a popup.</summary>
    public class PopupBox : ContentControl
    {
        /// <summary>
        /// This class handles no clicks and has no popup of its own. IsPopupOpen only raises Opened
        /// or Closed, unlike the library's PopupBox, which toggles its popup when its button is
        /// clicked.
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            nameof(IsPopupOpen), typeof(bool), typeof(PopupBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((PopupBox)d).RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? OpenedEvent : ClosedEvent))));

        public static readonly RoutedEvent OpenedEvent = EventManager.RegisterRoutedEvent(
            nameof(Opened), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PopupBox));

        public static readonly RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent(
            nameof(Closed), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PopupBox));

        static PopupBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupBox), new FrameworkPropertyMetadata(typeof(PopupBox)));
        }

        public bool IsPopupOpen
        {
            get => (bool)GetValue(IsPopupOpenProperty);
            set => SetValue(IsPopupOpenProperty, value);
        }

        public event RoutedEventHandler Opened
        {
            add => AddHandler(OpenedEvent, value);
            remove => RemoveHandler(OpenedEvent, value);
        }

        public event RoutedEventHandler Closed
        {
            add => AddHandler(ClosedEvent, value);
            remove => RemoveHandler(ClosedEvent, value);
        }
    }
}
