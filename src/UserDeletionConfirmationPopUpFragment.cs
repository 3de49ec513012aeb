/*
 * A dialog that asks the user to confirm removing their account. OnCreateView inflates the layout,
 * sets fonts, icon glyphs and colours, loads the loader image with Glide, and attaches the click
 * handlers; the cross and cancel buttons only dismiss the dialog. Confirm disables its button and
 * shows the loader, then in the background clears participant data on the server with the stored
 * auth token. On success it cancels reminders, resets the chat flags, sends a stop message and a
 * broadcast, and deletes local user data. If that deletion succeeds, it asks ProfileListActivity
 * to remove the user. The loader is hidden and the button enabled again when the background work
 * ends.
 */
using System;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Bumptech.Glide;
using EventApp.HelperClasses;
using EventApp.Core.Model;
using EventApp.Core.HelperClasses.APICalls;
using System.Threading.Tasks;
using RenleDex.Forms.Models;
using Android.Content;
using RenleDex.LauncherLib.DB;

namespace EventApp
{
    class UserDeletionConfirmationPopUpFragment : DialogFragment
    {
        TextView txtConfirmRemoveAccount;
        TextView headerTxtRemoveAccount;
        TextView txtCrossIcon;
        TextView txtCancelRemoveAccount;
        TextView crossIconOne;
        TextView crossIconTwo;
        TextView crossIconThree;
        TextView removePopupSubHeader;
        TextView txtLogout;
        TextView txtDeleteAll;
        TextView txtEventAccess;
        ImageView loaderPlaceholder;

        /// <summary>
        /// Fragments need a public parameterless constructor so the system can recreate them.
        /// </summary>
        public UserDeletionConfirmationPopUpFragment()
        {

        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Confirmation_PopUp_RemoveAccount, container, false);
            txtConfirmRemoveAccount = view.FindViewById<TextView>(Resource.Id.txtConfirmRemoveAccount);
            crossIconOne = view.FindViewById<TextView>(Resource.Id.crossIconOne);
            crossIconTwo = view.FindViewById<TextView>(Resource.Id.crossIconTwo);
            crossIconThree = view.FindViewById<TextView>(Resource.Id.crossIconThree);
            headerTxtRemoveAccount = view.FindViewById<TextView>(Resource.Id.headerTxtRemoveAccount);
            txtCancelRemoveAccount = view.FindViewById<TextView>(Resource.Id.txtCancelRemoveAccount);
            removePopupSubHeader = view.FindViewById<TextView>(Resource.Id.removePopupSubHeader);
            txtCrossIcon = view.FindViewById<TextView>(Resource.Id.txtCrossIcon);
            txtLogout = view.FindViewById<TextView>(Resource.Id.txtLogout);
            txtDeleteAll = view.FindViewById<TextView>(Resource.Id.txtDeleteAll);
            txtEventAccess = view.FindViewById<TextView>(Resource.Id.txtEventAccess);
            loaderPlaceholder = view.FindViewById<ImageView>(Resource.Id.loaderPlaceholder);
            SetTypeFaceForViews();
            SetTextForViews();
            SetColorForViews();
            // Glide.With(this) ties the image load to this fragment's lifecycle.
            Glide.With(this).Load(Resource.Drawable.loader_placeholder).Into(loaderPlaceholder);
            txtConfirmRemoveAccount.Click += TxtConfirmRemoveAccount_Click;
            txtCancelRemoveAccount.Click += TxtCancelRemoveAccount_Click;
            txtCrossIcon.Click += TxtCrossIcon_Click;
            // A transparent window background lets the layout's own background show.
            Dialog.Window.SetBackgroundDrawableResource(global::Android.Resource.Color.Transparent);
            return view;
        }


        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return base.OnCreateDialog(savedInstanceState);

        }

        private void TxtCrossIcon_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        private void TxtCancelRemoveAccount_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// The three cross glyphs are drawn red.
        /// </summary>
        void SetColorForViews()
        {
            crossIconOne.SetTextColor(Android.Graphics.Color.Red);
            crossIconTwo.SetTextColor(Android.Graphics.Color.Red);
            crossIconThree.SetTextColor(Android.Graphics.Color.Red);
        }

        void SetTextForViews()
        {
            // These glyph strings render as icons only because SetTypeFaceForViews has already
            // given these views the FontAwesome face.
            crossIconOne.Text = FontAwesomeCodeHelper.REDCROSSICON;
            crossIconTwo.Text = FontAwesomeCodeHelper.REDCROSSICON;
            crossIconThree.Text = FontAwesomeCodeHelper.REDCROSSICON;
            txtCrossIcon.Text = FontAwesomeCodeHelper.CROSSICON;
        }

        void SetTypeFaceForViews()
        {
            crossIconOne.SetTypeface(FontFactory.GetFontAwesome(Activity), Android.Graphics.TypefaceStyle.Normal);
            crossIconTwo.SetTypeface(FontFactory.GetFontAwesome(Activity), Android.Graphics.TypefaceStyle.Normal);
            crossIconThree.SetTypeface(FontFactory.GetFontAwesome(Activity), Android.Graphics.TypefaceStyle.Normal);
            txtCrossIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), Android.Graphics.TypefaceStyle.Normal);
            headerTxtRemoveAccount.SetTypeface(FontFactory.GetFontBold(Activity), Android.Graphics.TypefaceStyle.Normal);
            txtConfirmRemoveAccount.SetTypeface(FontFactory.GetFontBold(Activity), Android.Graphics.TypefaceStyle.Normal);
            removePopupSubHeader.SetTypeface(FontFactory.GetFontMedium(Activity), Android.Graphics.TypefaceStyle.Normal);
            txtLogout.SetTypeface(FontFactory.GetFontRegular(Activity), Android.Graphics.TypefaceStyle.Normal);
            txtDeleteAll.SetTypeface(FontFactory.GetFontRegular(Activity), Android.Graphics.TypefaceStyle.Normal);
            txtEventAccess.SetTypeface(FontFactory.GetFontRegular(Activity), Android.Graphics.TypefaceStyle.Normal);
        }

        void TxtConfirmRemoveAccount_Click(object sender, EventArgs e)
        {
            // Disabling the tapped view blocks a second confirm while the request runs.
            var textView = sender as TextView;
            if (textView != null)
            {
                textView.Enabled = false;
            }
            loaderPlaceholder.Visibility = ViewStates.Visible;
            // The network and storage work runs off the UI thread; the views are reset on the UI
            // thread once it has ended, failed or not.
            Task.Run(async () =>
            {
                var mylaunchers = LauncherSQLClient.getInstance().GetMyAllApps();
                // The app id is read first because it forms the key for the auth token.
                var appid = await AndroidSecureStorage.GetInstance().GetCurrentAppId();
                var authToken = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appid, "AuthToken"));
                var result = await APIClient.getInstance().ClearParticipantData(authToken);
                // On a null or failed result nothing else runs: the dialog stays open and the
                // continuation resets the views, so the user can confirm again.
                if (result != null && result.Success)
                {
                    RemindersHelperClass.CancelAllReminder(Activity);
                    Utils.FromFireBaseDeepLink = false;
                    // Subscribers to the "ChatStopMessage" key on Xamarin.Forms MessagingCenter
                    // receive this message.
                    Xamarin.Forms.MessagingCenter.Send(new ChatStartMessage(), "ChatStopMessage");
                    // The intent goes to any receiver registered for this action.
                    var broadcastIntent = new Android.Content.Intent("com.renledexevent.killpip");
                    ChatHelperDroid.isInitApproved = false;
                    ChatHelperDroid.IsChatInitialized = false;
                    ChatHelperDroid.IsChatInitializing = false;
                    Activity.SendBroadcast(broadcastIntent);
                    var userDeleteObj = new UserDeletionUtility();
                    // Only a successful local deletion leads on to RemoveUserCallback; the Dismiss
                    // call after it runs whenever the server call succeeded.
                    if (await userDeleteObj.DeleteUserData())
                    {
                        RemoveUserCallback();
                    }
                    Dismiss();
                }
            }).ContinueWith(t =>
            {
                // This continuation runs on the synchronization context captured when the click
                // was handled, and runs whether the task completed or faulted.
                loaderPlaceholder.Visibility = ViewStates.Gone;
                textView.Enabled = true;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Acts only when the host activity is a ProfileListActivity; with any other host it does
        /// nothing.
        /// </summary>
        void RemoveUserCallback()
        {
            var profileListActivity = Activity as ProfileListActivity;
			if (profileListActivity != null)
			{
				profileListActivity.RemoveUser();
                Dismiss();
			}
        }
    }
}
