// Stands in for Mono.Android: Android.App's dialogs (Dialog, AlertDialog, ProgressDialog, DatePickerDialog) and
// framework fragments (Fragment, DialogFragment, FragmentManager).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context) { Context = context; }

        internal Context Context { get; }
        internal string Title;
        internal string Message;
        internal View ContentView;
        internal bool Cancelable = true;
        internal bool Showing;
        internal readonly List<DialogButton> Buttons = new List<DialogButton>();

        public void SetTitle(string title) { Title = title; }
        public void SetCancelable(bool flag) { Cancelable = flag; }
        /// <summary>
        /// Does nothing in this stub; on Android it sets whether a touch outside the dialog cancels
        /// it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }

        public void Show()
        {
            if (Showing) return;
            Showing = true;
            Activities.ShowDialog(this);
        }

        public void Hide()
        {
            Showing = false;
            Activities.HideDialog(this);
        }

        public void Dismiss() { Hide(); }

        /// <summary>A button press: its handler runs, then the dialog goes away (as AlertDialog does).</summary>
        internal void Press(DialogButton button)
        {
            button.Handler?.Invoke(this, new DialogClickEventArgs(button.Which));
            Dismiss();
        }

        internal sealed class DialogButton
        {
            public int Which;
            public string Text;
            public EventHandler<DialogClickEventArgs> Handler;
        }

        internal void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            Buttons.RemoveAll(b => b.Which == which);
            Buttons.Add(new DialogButton { Which = which, Text = text, Handler = handler });
            Buttons.Sort((a, b) => a.Which.CompareTo(b.Which));
        }
    }

    public class AlertDialog : Dialog
    {
        internal const int Positive = -1, Negative = -2, Neutral = -3;

        internal AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) { Message = message; }
        /// <summary>
        /// The icon is ignored here, while Android shows it in the dialog's title area.
        /// </summary>
        public void SetIcon(int resId) { }
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) { SetButton(Positive, text, handler); }
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) { SetButton(Negative, text, handler); }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetView(View view) { dialog.ContentView = view; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(Positive, text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(Negative, text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(Neutral, text, handler); return this; }
            /// <summary>
            /// Every call returns the same dialog in this stub, whereas Android's Builder.create
            /// builds a new AlertDialog each time.
            /// </summary>
            public AlertDialog Create() { return dialog; }
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public bool Indeterminate { get; set; }
        public int Progress { get; set; }
        internal ProgressDialogStyle Style;
        public void SetProgressStyle(ProgressDialogStyle style) { Style = style; }
    }

    /// <summary>A date dialog: "Aceptar" hands the date it was opened with to the listener.</summary>
    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            Message = new DateTime(year, month + 1, dayOfMonth).ToString("yyyy-MM-dd");
            var picker = new DatePicker(context);
            SetButton(Negative, "Cancelar", null);
            SetButton(Positive, "Aceptar", (s, e) => listener?.OnDateSet(picker, year, month, dayOfMonth));
        }

        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }

    public sealed class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(Activity activity) { Activity = activity; }
        internal Activity Activity { get; }
    }

    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }

        public Activity Activity { get; internal set; }
        public Bundle Arguments { get; set; }

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
        public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        public void StartActivity(Intent intent) { Activity.StartActivity(intent); }
        public void StartActivityForResult(Intent intent, int requestCode) { Activities.Start(Activity, intent, requestCode, this); }
    }

    public class DialogFragment : Fragment
    {
        Dialog dialog;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) { return new Dialog(Activity); }

        /// <summary>As on Android, the fragment is created after the current message: OnCreate,
        /// OnCreateDialog, OnCreateView (the dialog's content), then the dialog shows.</summary>
        public void Show(FragmentManager manager, string tag)
        {
            Looper.Main.Post(() =>
            {
                Activity = manager.Activity;
                OnCreate(null);
                dialog = OnCreateDialog(null);
                var view = OnCreateView(LayoutInflater.From(Activity), null, null);
                if (view != null) dialog.ContentView = view;
                dialog.Show();
            });
        }

        public void Dismiss() { dialog?.Dismiss(); }
    }
}
