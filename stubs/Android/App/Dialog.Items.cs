// Stand-in for AlertDialog.Builder.SetItems: the items are a list in the dialog; a tap on one (console:
// item N) dismisses the dialog and tells the listener which.
using System;
using Android.Content;
using Android.Widget;

namespace Android.App
{
    public partial class AlertDialog
    {
        public partial class Builder
        {
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                var list = new ListView(dialog.Context) { Adapter = new ArrayAdapter<string>(dialog.Context, 0, items) };
                list.ItemClick += (s, e) =>
                {
                    dialog.Dismiss();
                    handler?.Invoke(dialog, new DialogClickEventArgs(e.Position));
                };
                dialog.SetContentView(list);
                return this;
            }
        }
    }
}

