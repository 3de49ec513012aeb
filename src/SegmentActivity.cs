/*
 * Shows the participant's segment questions and saves the answers. OnCreate reads the app id,
 * event id and auth token from secure storage, themes the screen and fetches the questions. It
 * builds a text box or a dropdown for each question and seeds segmentResponses with the current
 * answers. The two change handlers write edits back into that list by the Id held in each view's
 * Tag. The Next button validates the list, posts it, clears cached brand and dialogue data, and
 * moves on to either AddEventActivity or the start page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.CustomAndHud;
using EventApp.HelperClasses;

namespace EventApp
{
    /// <summary>
    /// Locked to portrait and not exported, so only this app's own intents can start it.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Exported = false)]
    public class SegmentActivity : Activity
    {
        TextView txtHeader, txtSubHeader, txtBackArrow;
        Button BtnNext, txtArrow;
        ImageView imgBgImage, imgBgBlur;
        LinearLayout LinearMainLayout,scrollLayout, SegmentQuestionsLayout;

        String AppId;

        RelativeLayout RltBottomView;
        ScrollView RegisterForm;

        /// <summary>
        /// Null until the question fetch completes; the Next handler and spinner_ItemSelected both
        /// read it.
        /// </summary>
        ParticipantSegment participantSegmentResult;

        /// <summary>
        /// Chooses where a successful save navigates: AddEventActivity when true, otherwise the
        /// start page from Util.NavigateStartPage.
        /// </summary>
        bool GoToAddEventActivity;
        /// <summary>
        /// One entry per question, matched to its input view through the view's Tag, which holds
        /// the same Id; this list is what gets sent on save.
        /// </summary>
        List<SegmentResponse> segmentResponses = new List<SegmentResponse>();
        /// <summary>
        /// A value above zero also clears the cached dialogues after a save.
        /// </summary>
        int GlobleEventId;

        /// <summary>
        /// The questions arrive asynchronously. The Next button can be pressed before they load,
        /// and then saving is refused as for an unanswered question.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set from the intent extra; a Firebase deep link forces it to true afterwards,
            // whatever the extra held.
            if (this.Intent.Extras != null)
            {
                GoToAddEventActivity = this.Intent.Extras.GetBoolean("goToAddEventActivity");
            }
            if (Utils.FromFireBaseDeepLink)
            {
                GoToAddEventActivity = true;
            }
            Window.AddFlags(WindowManagerFlags.Fullscreen);
            // The no-title feature has to be requested before SetContentView, because Android
            // rejects feature requests once content has been added.
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.activity_Segment);
            Util.StatusBarColor(this); 
            try
            {
                int appId = await AndroidSecureStorage.GetInstance().GetCurrentAppId();
                string eventId = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId"));
                // Convert.ToInt32 returns 0 for a null string, so a missing stored event id gives
                // 0 and skips the dialogue reset on save.
                GlobleEventId = Convert.ToInt32(eventId);
                // The en-US culture pins the "f" pattern (long date, short time), so the stored
                // refresh time has the same format on every device locale.
                var dateInfo = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
                AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(appId, "LastRefreshMenuTime"), DateTime.Now.ToString("f", dateInfo));

                LinearMainLayout = (LinearLayout)FindViewById(Resource.Id.LinearMainLayout);
                SegmentQuestionsLayout = (LinearLayout)FindViewById(Resource.Id.SegmentQuestionsLayout);
                scrollLayout = (LinearLayout)FindViewById(Resource.Id.scrollLayout);
                RegisterForm = (ScrollView)FindViewById(Resource.Id.RegisterForm);
                RltBottomView = (RelativeLayout)FindViewById(Resource.Id.RltBottomView);
                txtBackArrow = (TextView)FindViewById(Resource.Id.txtBackArrow);
                BtnNext = FindViewById<Button>(Resource.Id.BtnNext);
                txtHeader = (TextView)FindViewById(Resource.Id.txtHeader);
                txtSubHeader = (TextView)FindViewById(Resource.Id.txtSubHeader);
                txtArrow = (Button)FindViewById(Resource.Id.txtArrow);
                imgBgImage = (ImageView)FindViewById(Resource.Id.imgBgImage);
                imgBgBlur = (ImageView)FindViewById(Resource.Id.imgBgBlur);

                txtArrow.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                txtBackArrow.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                txtHeader.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Normal);
                txtSubHeader.SetTypeface(FontFactory.GetFontRegular(this), TypefaceStyle.Normal);
                BtnNext.SetTypeface(FontFactory.GetFontMedium(this), TypefaceStyle.Bold);

                txtArrow.Text = "\uf105";//FA Icon      
                txtBackArrow.Text = FontAwesomeIcons.fa_angle_left.ToString();

                SpannableString spannableString = new SpannableString(this.Resources.GetString(Resource.String.registration_backToManualAuth_text));
                spannableString.SetSpan(new UnderlineSpan(), 0, spannableString.Length(), 0);

                // The back link is shown only in "Normal" authentication mode.
                txtBackArrow.Visibility = Utils.authenticationMode == "Normal" ? ViewStates.Visible : ViewStates.Gone;

                try
                {
                    // With no background image URI, a solid start colour is used and both image
                    // layers are hidden; otherwise Picasso loads the image under a gradient
                    // overlay. setBackgroundTheme makes the same choice for the text colours.
                    if (String.IsNullOrEmpty(Utils.startBackgroundImageUri))
                    {
                        LinearMainLayout.SetBackgroundColor(Color.ParseColor(Utils.startBackgroundColor));
                        imgBgImage.Visibility = ViewStates.Gone;
                        imgBgBlur.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        MyApp.picassoWithCache.Load(Utils.startBackgroundImageUri)
                         .Placeholder(Resource.Drawable.placeholder_square)
                         .Into(imgBgImage);

                        imgBgBlur.SetImageResource(Resource.Drawable.gradient_image);
                    }
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                }

                // When the segment has been flagged as updated, a modal notice is shown, and
                // OnBackPressed refuses to leave the screen.
                if (Util.isSegmentUpdated)
                {
                    ShowOkDialog(this.Resources.GetString(Resource.String.segment_updated_message));
                }
                setBackgroundTheme();
                setNextButtonBackground();

                // Reset before the fetch, so the list holds only entries for the questions about
                // to be built.
                segmentResponses = new List<SegmentResponse>();

                string authToken = await AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken"));

                // The continuation runs on the UI thread's synchronization context, so it can
                // create and add views directly.
                APIClient.getInstance().GetParticipantSegmentQuestions(authToken).ContinueWith((Task<ParticipantSegment> t) =>
                   {
                       // Only a completed task builds the form; a faulted or cancelled fetch
                       // offers Retry or Cancel, which is handled by HandleService.
                       if (t.Status == TaskStatus.RanToCompletion)
                       {
                           participantSegmentResult = t.Result;

                           txtHeader.Text = participantSegmentResult.Title;
                           txtSubHeader.Text = participantSegmentResult.Introduction;

                           // Questions are grouped by Type in descending enum order, then ordered
                           // by ascending SortOrder within each type.
                           foreach (var segment in participantSegmentResult.Segments.OrderByDescending(x => x.Type).ThenBy(x => x.SortOrder))
                           {
                               var txtQuestion = new TextView(this);
                               txtQuestion.Text = segment.Name;
                               txtQuestion.Focusable = true;
                               txtQuestion.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
                               txtQuestion.SetPadding(Util.DipToPixels(this, 20), Util.DipToPixels(this, 20), Util.DipToPixels(this, 20), 0);
                               SegmentQuestionsLayout.AddView(txtQuestion);

                               if (segment.Type == ChoiceType.FreeText)
                               {
                                   // The existing answer is stored up front, so a question that is
                                   // already answered passes validation without being edited.
                                   segmentResponses.Add(new SegmentResponse { Id = segment.Id, Value = segment.Value });

                                   var segmentQuestionAnswer = new EditText(this);
                                   // The boxed segment Id lets segmentQuestionAnswer_TextChanged
                                   // find the matching response.
                                   segmentQuestionAnswer.Tag = segment.Id;
                                   segmentQuestionAnswer.Text = segment.Value;
                                   segmentQuestionAnswer.SetTextColor(Color.ParseColor(Utils.startForegroundColor));
                                   segmentQuestionAnswer.SetHintTextColor(Color.ParseColor(Utils.startForegroundColor));
                                   segmentQuestionAnswer.SetPadding(Util.DipToPixels(this, 20), 0, Util.DipToPixels(this, 20), 0);
                                   segmentQuestionAnswer.SetMaxLines(1);
                                   segmentQuestionAnswer.Background = ResourcesCompat.GetDrawable(Resources, Resource.Drawable.edittext_border, null);
                                   segmentQuestionAnswer.SetTextSize(ComplexUnitType.Dip, 18);
                                   segmentQuestionAnswer.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, Util.DipToPixels(this, 50));
                                   segmentQuestionAnswer.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
                                  
                                   segmentQuestionAnswer.TextChanged += segmentQuestionAnswer_TextChanged;

                                   SegmentQuestionsLayout.AddView(segmentQuestionAnswer);
                               }
                               else
                               {
                                   // Choice questions store the selected choice Id rather than
                                   // text; segmentResponse.Value therefore holds either a string
                                   // or an int.
                                   segmentResponses.Add(new SegmentResponse { Id = segment.Id, Value = segment.SelectedChoice });

                                   // Position 0 is a placeholder entry, so choice n of
                                   // segment.Choices appears at adapter position n + 1.
                                   List<string> choiceList = new List<string> { GetString(Resource.String.spinner_default) };
                                   choiceList.AddRange(segment.Choices.Select(x => x.Name).ToList());

                                   Spinner spinner = new Spinner(this, SpinnerMode.Dropdown);
                                   spinner.Tag = segment.Id;
                                   spinner.SetPadding(Util.DipToPixels(this, 20), Util.DipToPixels(this, 15), Util.DipToPixels(this, 20), Util.DipToPixels(this, 15));
                                   spinner.Background = new ColorDrawable(Color.Argb(0x1A, 0xff, 0xff, 0xff));

                                   var choiceAdapter = new ArrayAdapter<string>(this, Resource.Drawable.spinner_item, choiceList);
                                   choiceAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                                   spinner.Adapter = choiceAdapter;

                                   // A SelectedChoice of 0 means no prior choice, and the
                                   // placeholder stays selected. For a saved choice at index 2 the
                                   // spinner selects position 3; an Id not found gives -1 + 1 = 0,
                                   // the placeholder.
                                   if (segment.SelectedChoice != 0)
                                   {
                                       spinner.SetSelection(segment.Choices.FindIndex(x => x.Id == segment.SelectedChoice) + 1);
                                   }

                                   // The handler is attached after SetSelection, so the preset
                                   // selection isn't routed through a handler that wasn't yet
                                   // subscribed.
                                   spinner.ItemSelected += spinner_ItemSelected;
                                   SegmentQuestionsLayout.AddView(spinner);
                               }
                           }
                       }
                       else
                       {
                           // HandleService restarts the activity with the same intent when given
                           // true and finishes it when given false.
                           DialogHelper.RetryOrCancel(this, "Retry", "Cancel", "Something went wrong.", HandleService, false);
                       }
                   }, TaskScheduler.FromCurrentSynchronizationContext());


                txtBackArrow.Click += delegate { OnBackPressed(); };
                // Tapping the empty scroll area hides the soft keyboard by using the window token
                // of the root view.
                scrollLayout.Click += delegate
                {
                    InputMethodManager imm = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(this.Window.DecorView.RootView.WindowToken, 0);
                };

                BtnNext.Click += (object sender, System.EventArgs e) =>
                {
                    // Saving is blocked until the questions have loaded and while any answer is null
                    // or blank. Picking the placeholder sets the value to null, so that question
                    // counts as unanswered.
                    if (participantSegmentResult == null || segmentResponses.Any(x => x.Value == null || string.IsNullOrWhiteSpace(x.Value.ToString())))
                    {
                        Toast.MakeText(this, this.Resources.GetString(Resource.String.segment_unanswered), ToastLength.Long).Show();
                    }
                    else
                    {
                        try
                        {
                            // A blocking HUD stays up until the save continuation dismisses it on
                            // the UI thread.
                            CustomAndHudDialog.Shared.Show(this, this.Resources.GetString(Resource.String.segment_saving_message), -1, CustomAndHudDialog.MaskType.Black, null, null, true, null, null, null);
                            // authToken is captured from OnCreate. Both the save call and its
                            // continuation run off the UI thread, so all UI work below is wrapped
                            // in RunOnUiThread.
                            Task.Run(async () => await APIClient.getInstance().SaveSegmentResponse(authToken, segmentResponses).ContinueWith((Task<bool> t) =>
                            {
                                RunOnUiThread(() =>
                                {
                                    CustomAndHudDialog.Shared.Dismiss(null);
                                    // A faulted save only dismisses the HUD; a false result shows
                                    // a retry toast.
                                    if (!t.IsFaulted)
                                    {
                                        if (t.Result == true)
                                        {
                                            // On success, brand data is deleted and its stored
                                            // timestamp is set to a fixed past value, and the same
                                            // is done for dialogues when an event id is known.
                                            SQLClient.getInstance().deleteAllBrand();
                                            SQLClient.getInstance().UpdateBrandDatetime(new DateTime(2000, 1, 1));
                                            if (GlobleEventId > 0)
                                            {
                                                SQLClient.getInstance().DeleteAllDialogues();
                                                SQLClient.getInstance().UpdateDialogueDatetime(GlobleEventId, new DateTime(2000, 1, 1));
                                            }
                                            if (GoToAddEventActivity)
                                            {
                                                StartActivity(typeof(AddEventActivity));
                                                this.OverridePendingTransition(Resource.Animation.fade_in_1000, Resource.Animation.fade_out_1000);
                                            }
                                            else
                                            {
                                                StartActivity(Util.NavigateStartPage(this, "",""));
                                            }
                                        }
                                        else
                                        {
                                            Toast.MakeText(this, "Something went wrong, try again!", ToastLength.Long).Show();
                                        }
                                    }
                                });
                            }));
                        }
                        catch (Exception ex)
                        {
                            Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                        }
                    }
                };
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }
        /// <summary>
        /// Builds the dialog from the activity that CrossCurrentActivity reports as current. It is
        /// not cancelable, so only the OK button closes it.
        /// </summary>
        private async void ShowOkDialog(string message)
        {
            AlertDialog adDialog = null;
            adDialog = new AlertDialog.Builder(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity).Create();
            adDialog.SetTitle(this.Resources.GetString(Resource.String.errMsg));
            adDialog.SetMessage(message);
            adDialog.SetCancelable(false);
            adDialog.SetButton(this.Resources.GetString(Resource.String._ok), (s, args) =>
            {
                RunOnUiThread(() =>
                {
                    adDialog.Hide();
                    adDialog.Cancel();
                });
            });
            adDialog.Show();
        }
        /// <summary>
        /// Copies the edited text into the response whose Id matches the EditText's Tag; an
        /// unmatched Id is ignored.
        /// </summary>
        void segmentQuestionAnswer_TextChanged(object sender, TextChangedEventArgs e)
        {
            var responseId = ((EditText)sender).Tag;
            var segmentResponse = segmentResponses.Where(x => x.Id == (int)responseId).FirstOrDefault();
            if (segmentResponse != null)
            {
                segmentResponse.Value = ((EditText)sender).Text;
            }
        }
        /// <summary>
        /// Maps the spinner position back to a choice Id. ArrayAdapter uses the position as the
        /// item id, so e.Id 0 is the placeholder and sets the value to null, which the Next button
        /// treats as unanswered.
        /// </summary>
        void spinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            var responseId = (int)((Spinner)sender).Tag;
            var segmentResponse = segmentResponses.Where(x => x.Id == responseId).FirstOrDefault();

            if (e.Id == 0)
            {
                segmentResponse.Value = null;
            }
            else if (segmentResponse != null)
            {
                // Position 2, for example, maps to Choices[1], because the placeholder occupies
                // position 0; the segment is looked up by the Id held in the Tag.
                var positionIndex = (int)((Spinner)sender).SelectedItemId;

                var choiceId = participantSegmentResult.Segments.Where(x => x.Id == responseId).First().Choices[positionIndex - 1].Id;

                segmentResponse.Value = choiceId;
            }
        }

        /// <summary>
        /// Gives the Next button the top navigation colour, shown at half opacity while pressed.
        /// </summary>
        public void setNextButtonBackground()
        {
            try
            {
                StateListDrawable drawable = new StateListDrawable();
                // StateListDrawable uses the first state that matches. The empty state set matches
                // everything, so the pressed entry is added before it.
                drawable.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(Color.ParseColor((Utils.topNavBackgroundColor).Insert(1, "80"))));
                drawable.AddState(new int[] { }, new ColorDrawable(Color.ParseColor(Utils.topNavBackgroundColor)));
                BtnNext.Background = drawable;
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }
        /// <summary>
        /// Picks text colours that match the background chosen in OnCreate: a translucent start
        /// foreground colour over a plain colour, or white over an image.
        /// </summary>
        public void setBackgroundTheme()
        {
            try
            {
                if (String.IsNullOrEmpty(Utils.startBackgroundImageUri))
                {
                    // "CC" becomes the alpha byte, so #336699 turns into #CC336699, about 80%
                    // opaque.
                    string startForegroundColor = Utils.startForegroundColor.Insert(1, "CC");
                    txtBackArrow.SetTextColor(Color.ParseColor(startForegroundColor));
                    txtHeader.SetTextColor(Color.ParseColor(startForegroundColor));
                    txtSubHeader.SetTextColor(Color.ParseColor(startForegroundColor));
                    BtnNext.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
                    txtArrow.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
                }
                else
                {
                    txtBackArrow.SetTextColor(Util.GetColorEx(this, Resource.Color.common_white));
                    txtHeader.SetTextColor(Util.GetColorEx(this, Resource.Color.common_white));
                    txtSubHeader.SetTextColor(Util.GetColorEx(this, Resource.Color.common_white));
                    BtnNext.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
                    txtArrow.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// While the segment is flagged as updated, back is ignored, so the user has to save to
        /// leave.
        /// </summary>
        public override void OnBackPressed()
        {
            if(Util.isSegmentUpdated)
            {
                return;
            }
            this.Finish();
            this.OverridePendingTransition(Resource.Animation.enter_from_right, Resource.Animation.exit_to_left);
        }
        /// <summary>
        /// Called with the user's choice from the retry dialog. True re-launches this activity with
        /// its current intent after finishing it; false just finishes it.
        /// </summary>
        public void HandleService(bool isClick)
        {
            try
            {
                if (isClick)
                {
                    // The intent is kept before Finish so the same extras are passed to the new
                    // instance.
                    var intent = Intent;
                    Finish();
                    this.StartActivity(intent);
                }
                else
                {
                    Finish();
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }
        /// <summary>
        /// Runs before OnCreate, so the capped font scale applies to every resource and layout this
        /// activity loads.
        /// </summary>
        protected override void AttachBaseContext(Context @base)
        {
            base.AttachBaseContext(useCustomConfig(@base));
        }

        /// <summary>
        /// Caps the system font scale at a tablet or phone limit from Util. A scale above the limit
        /// is replaced by the limit; a scale at or below it is kept.
        /// </summary>
        Context useCustomConfig(Context context)
        {
            DisplayMetrics dm = context.Resources.DisplayMetrics;
            if (Util.IsTablet(context, dm))
            {
                if (context.Resources.Configuration.FontScale > Util.TabFontScaleFactor)
                {
                    // The new Configuration sets only FontScale, so CreateConfigurationContext
                    // overrides the scale and keeps the rest of the base configuration.
                    Configuration configuration = new Configuration();
                    configuration.FontScale = Util.TabFontScaleFactor;
                    return context.CreateConfigurationContext(configuration);
                }
            }
            else if (context.Resources.Configuration.FontScale > Util.MobileThresholdScaleFactor)
            {
                Configuration configuration = new Configuration();

                configuration.FontScale = Util.MobileThresholdScaleFactor;

                return context.CreateConfigurationContext(configuration);
            }
            // Returns a context built from the unchanged configuration when no cap applies,
            // including tablets at or under their limit.
            return context.CreateConfigurationContext(context.Resources.Configuration);
        }
    }

}
