/*
 * Shows one information item in one of three layouts. An external web link opens in an in-app
 * browser, an external PDF gets a cached preview of its first page, and anything else becomes a
 * native detail screen built from local database rows. OnCreateView reads the app id, event id and
 * auth token from secure storage, checks whether the item id in mContent has an external URL, and
 * sets up only the matching layout. In the web layout, the back, forward and refresh images are
 * shared with the nested web client, which swaps the refresh action through SetRefreshClick as
 * pages start and finish. The PDF layout downloads and renders in RenderAndCachePdfImage, and
 * OnStop closes the page, renderer and descriptor that step leaves open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.OS;
using Android.Text;
using Android.Widget;
using Android.Views;
using Android.Webkit;

using EventApp.Models;

using Android.Util;
using EventApp.Adapter;
using EventApp.HelperClasses;
using EventApp.Core.HelperClasses.APICalls;
using static Android.Views.ViewGroup;
using Android.Graphics.Pdf;
using Android.Graphics;
using Bumptech.Glide;
using Java.IO;
using Android.Net;
using Android.Content;
using Android.Graphics.Drawables;
using Refractored.Controls;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using Android.App;
using System.Runtime.CompilerServices;

namespace EventApp
{
    /// <summary>
    /// View references are kept as fields because click handlers, the web client and OnStop reach
    /// them after OnCreateView returns. Fields that are looked up inside one layout branch stay
    /// null when another branch is chosen.
    /// </summary>
    public class InformationFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Item id as text. It is matched against customCategoryItemId strings and, in the native
        /// branch, parsed with Convert.ToInt32. This default survives only when neither the
        /// constructor nor saved state supplied an id, and parsing it then throws into the outer
        /// catch of OnCreateView.
        /// </summary>
        private string mContent = "???";
        /// <summary>
        /// Bundle key under which OnSaveInstanceState stores mContent and OnCreateView reads it
        /// back.
        /// </summary>
        private const string KEY_CONTENT = "InformationFragment:Content";
        private TextView txtLinkedPrograms, txtDescription, txtListImag, InformationHeaderTitle, pdfIcon;
        ImageView imgCover;
        RelativeLayout infoDetailIcon;

        private RelativeLayout webViewRelativeLayout, LytForExternalUrl, pdfRelativeLayout, pdfImageLayout;

        private LinearLayout infoAddressWrapper, linInfoAddress, linearMediaImages, linearParticipantLayout;
        GridViewNoScroll gridview, gridParticipantView;
        private EventApp.HelperClasses.NonScrollableListView LinkedProgramListView;
        List<LinkedProgramBaseClass> LinkItems = new List<LinkedProgramBaseClass>();
        private List<CustomCategoryMedias> listItemsImages;
        private List<CustomCategoryMedias> listItems360Images = new List<CustomCategoryMedias>();
        private CustomCategories informationItem;
        private List<LinkedPrograms> LinkedProgramsItems = new List<LinkedPrograms>();
        private View ViewMedia, ViewRelatedInformation, addressLine, descriptionLine, linkedParticipantsLine;
        private WebView InformationWebView;
        private string AuthToken = "";
        private ImageView imgViewBack, imgViewForward, imgRefresh, pdfImage, pdfPlaceholder;
        private TextView txtGlobeIcon;
        private LinearLayout LytForNormal;
        List<Programs> intesectedPrograms = new List<Programs>();
        /// <summary>
        /// Event id parsed from secure storage; it scopes every database query and API call made by
        /// this fragment.
        /// </summary>
        private int GlobleEventId = 0;
        /// <summary>
        /// Hook run from OnActivityCreated; a host must assign onFragmentActivityCreated before
        /// that stage or nothing is called.
        /// </summary>
        public delegate void OnFragmentActivityCreated();
        public OnFragmentActivityCreated onFragmentActivityCreated;
        private LinearLayout pdfPlaceholderLoaderLayout;
        private TextView txtListImagVr,pdfLblTxt, pdfLblSubTxt;
        private TextView pdfPlaceholderText;
        private TextView txtLinkedParticipant;
        /// <summary>
        /// PDF resources are kept as fields so OnStop can close them; RenderAndCachePdfImage
        /// assigns them from a background task.
        /// </summary>
        private ParcelFileDescriptor parcelFileDescriptor;
        private PdfRenderer pdfRenderer;
        private PdfRenderer.Page currentPage;
        private CircleImageView infodetailsIconImage;
        private TextView infoDetailImgTxt;
        private TextView txtStreetAddress, txtLocation;
        private ImageButton linearInformationMap;
        /// <summary>
        /// Kept so OnRequestPermissionsResult can resume the file chooser request this chrome
        /// client stored.
        /// </summary>
        private MyWebChromeClient mWebChromeClient;
        /// <summary>
        /// The single handler currently attached to imgRefresh, remembered so SetRefreshClick can
        /// detach it before attaching the next one.
        /// </summary>
        private EventHandler refreshClick;
        /// <summary>
        /// Assigned from UserVisibleHint in the web branch only.
        /// </summary>
        public bool IsPageVisible;
        /// <summary>
        /// Parameterless constructor used when Android recreates the fragment; mContent then comes
        /// from the saved bundle in OnCreateView.
        /// </summary>
        public InformationFragment()
        {
        }

        /// <summary>
        /// Copies the id through a StringBuilder; a null content appends nothing, so mContent
        /// becomes an empty string rather than null.
        /// </summary>
        public InformationFragment(string content)
        {
            StringBuilder c = new StringBuilder();
            c.Append(content);
            mContent = c.ToString();
        }
        /// <summary>
        /// App id from secure storage, used to build the per-app keys for the event id and the auth
        /// token.
        /// </summary>
        int AppId;

        /// <summary>
        /// Builds one of three layouts inside a single try, so any failure shows its message as a
        /// toast and returns the inflated view, possibly with no branch configured. Storage reads,
        /// database queries and some API calls are waited on synchronously before the view is
        /// returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;

            try
            {

                // Saved state takes priority over the constructor argument, so a recreated
                // fragment keeps showing the same item.
                if (savedInstanceState != null && savedInstanceState.ContainsKey(KEY_CONTENT))
                {
                    mContent = savedInstanceState.GetString(KEY_CONTENT);
                }
                view = inflater.Inflate(Resource.Layout.information_detail_layout, container, false);
                LytForNormal = view.FindViewById<LinearLayout>(Resource.Id.LytForNormal);
                LytForExternalUrl = view.FindViewById<RelativeLayout>(Resource.Id.LytForExternalUrl);
                pdfRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.pdfRelativeLayout);
                webViewRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.webViewRelativeLayout);
                pdfImageLayout = view.FindViewById<RelativeLayout>(Resource.Id.pdfImageLayout);
                pdfPlaceholderLoaderLayout = view.FindViewById<LinearLayout>(Resource.Id.pdfPlaceholderLoaderLayout);
                // .Result waits for the stored app id because the per-app keys below cannot be
                // formed without it.
                AppId = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
                string eventIdText = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(AppId, "GlobalEventId")).Result;
                // A missing or non-numeric stored value makes Convert.ToInt32 throw; the outer
                // catch then shows it and the fragment returns a view with no branch set up.
                GlobleEventId = System.Convert.ToInt32(eventIdText);
                AuthToken = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(AppId, "AuthToken")).Result;

                // Only categories that carry an external URL come back, so a match below means the
                // item is a link or a PDF rather than native content.
                var customCategories = SQLClient.getInstance().GetInformationListWithExternalUrl(GlobleEventId);
                var isExternalUrlContent = false;
                var externalUrl = string.Empty;
                // The first item whose id text equals mContent wins and the loop stops. With no
                // match, the flag stays false and the native branch runs. Example: mContent "12"
                // and an entry with id 12 give isExternalUrlContent true and that entry's
                // ContentUrl.
                for (int i = 0; i < customCategories.Count; i++)
                {
                    if (mContent == customCategories[i].customCategoryItemId.ToString())
                    {
                        isExternalUrlContent = true;
                        externalUrl = customCategories[i].ContentUrl;
                        break;
                    }
                    else
                        isExternalUrlContent = false;
                }
                
                // The branch is chosen by a case-insensitive substring test. A URL containing
                // ".pdf" anywhere, even inside a query value, goes to the PDF preview; any other
                // external URL opens in the WebView.
                if (isExternalUrlContent == true && !externalUrl.ToLower().Contains(".pdf"))
                {
                    LytForNormal.Visibility = ViewStates.Gone;
                    LytForExternalUrl.Visibility = ViewStates.Visible;
                    webViewRelativeLayout.Visibility = ViewStates.Visible;
                    pdfRelativeLayout.Visibility = ViewStates.Gone;

                    // These images must be found before SetWebView runs, because it hands them to
                    // the web client that updates their icons.
                    imgViewBack = view.FindViewById<ImageView>(Resource.Id.imgViewBack);
                    imgViewForward = view.FindViewById<ImageView>(Resource.Id.imgViewForward);
                    imgRefresh = view.FindViewById<ImageView>(Resource.Id.imgRefresh);

                    InformationWebView = view.FindViewById<WebView>(Resource.Id.InformationWebView);

                    txtGlobeIcon = view.FindViewById<TextView>(Resource.Id.txtGlobeIcon);
                    txtGlobeIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
                    txtGlobeIcon.Text = "\uF08E";

                    // Records the visibility hint as it is at creation time into the public
                    // IsPageVisible.
                    if (UserVisibleHint)
                    {
                        IsPageVisible = true;
                    }
                    else
                    {
                        IsPageVisible = false;
                    }
                    // Loads the URL and installs the web and chrome clients; the handlers below
                    // act on the same WebView.
                    SetWebView(InformationWebView, externalUrl);

                    // The history buttons do nothing when there is no page to go back or forward
                    // to; the web client greys out their icons in that case.
                    imgViewBack.Click += (sender, e) =>
                    {
                        if (InformationWebView.CanGoBack())
                        {
                            InformationWebView.GoBack();
                        }
                    };

                    imgViewForward.Click += (sender, e) =>
                    {
                        if (InformationWebView.CanGoForward())
                        {
                            InformationWebView.GoForward();
                        }
                    };
                    // Shares the link through a chooser that also offers opening it in a viewer
                    // app.
                    txtGlobeIcon.Click += (sender, e) =>
                    {
                        System.Uri uri;
                        // For an absolute http or https URL with a url query parameter, the inner
                        // value replaces externalUrl. The captured variable keeps that value for
                        // later clicks. Example: a wrapper link whose query holds url=X shares and
                        // opens X.
                        if (System.Uri.TryCreate(externalUrl, UriKind.Absolute, out uri) && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps))
                        {
                            var item = System.Web.HttpUtility.ParseQueryString(uri.Query);
                            if (item["url"] != null)
                            {
                                externalUrl = item["url"];
                            }
                        }
                        Intent sendIntent = new Intent();
                        sendIntent.SetAction(Intent.ActionSend);
                        sendIntent.PutExtra(Intent.ExtraText, externalUrl);
                        sendIntent.SetType("text/plain");

                        // Passed below as an extra initial intent, so the chooser lists a plain
                        // view target next to the share targets.
                        var viewIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(externalUrl));

                        Intent shareIntent = Intent.CreateChooser(sendIntent, "Share");
                        shareIntent.PutExtra(Intent.ExtraInitialIntents, new[] { viewIntent });
                        StartActivity(shareIntent);
                    };

                    // The first refresh action is a reload; the web client later swaps it for stop
                    // or reload as pages start and finish.
                    SetRefreshClick((sender, e) =>
                    {
                        InformationWebView.Reload();
                    });
                }
                else if (isExternalUrlContent == true && externalUrl.ToLower().Contains(".pdf"))
                {
                    // PDF branch: the web area hides and the preview area shows, with a
                    // placeholder image and a loading text until a preview is ready.
                    pdfImage = view.FindViewById<ImageView>(Resource.Id.pdfImage);
                    pdfPlaceholder = view.FindViewById<ImageView>(Resource.Id.pdfPlaceholder);
                    pdfPlaceholderText = view.FindViewById<TextView>(Resource.Id.pdfPlaceholderText);
                    // The loader stays visible until the cached preview loads or a freshly
                    // rendered one is posted back from RenderAndCachePdfImage.
                    pdfPlaceholderLoaderLayout.Visibility = ViewStates.Visible;
                    LytForNormal.Visibility = ViewStates.Gone;
                    LytForExternalUrl.Visibility = ViewStates.Visible;
                    webViewRelativeLayout.Visibility = ViewStates.Gone;
                    pdfRelativeLayout.Visibility = ViewStates.Visible;
                    Glide.With(Context).Load(Resource.Drawable.default_bg).Into(pdfPlaceholder);
                    pdfPlaceholderText.SetTypeface(FontFactory.GetFontRegular(Activity), TypefaceStyle.Normal);
                    pdfPlaceholderText.Text = "Loading preview...";
                    pdfIcon = view.FindViewById<TextView>(Resource.Id.pdfIcon);
                    pdfIcon.SetTextColor(Color.ParseColor("#888888"));
                    pdfIcon.Text = "\uF1C1";
                    pdfIcon.SetTypeface(FontFactory.GetFontAwesome(Context), TypefaceStyle.Normal);
                    pdfLblTxt = view.FindViewById<TextView>(Resource.Id.pdfLblTxt);
                    pdfLblTxt.SetTypeface(FontFactory.GetFontMedium(Activity), TypefaceStyle.Normal);
                    pdfLblTxt.Text = Resources.GetString(Resource.String.information_view_pdf_txt);
                    pdfLblSubTxt = view.FindViewById<TextView>(Resource.Id.pdfLblSubTxt);
                    pdfLblSubTxt.SetTypeface(FontFactory.GetFontRegular(Activity), TypefaceStyle.Normal);
                    pdfLblSubTxt.Text = Resources.GetString(Resource.String.information_view_pdf_subtxt);

                    // The preview cache file is named after the item id, so each PDF item has one
                    // WebP file in the cache directory. Success hides the loader. Failure, such as
                    // no file on first view, starts the download and rendering.
                    Java.IO.File webpFile = new Java.IO.File(Context.CacheDir, mContent + ".Webp");
                    MyApp.picassoWithCache.Load(webpFile).Into(pdfImage, () =>
                {
                        pdfPlaceholderLoaderLayout.Visibility = ViewStates.Gone;
                    }, () =>
                    {
                        RenderAndCachePdfImage(Context, externalUrl);
                });

                    // Tapping the preview opens the PDF itself in an external viewer chosen by the
                    // user.
                    pdfImageLayout.Click += delegate
                    {
                        // A missing viewer app raises ActivityNotFoundException, which becomes a
                        // toast; this catch handles no other exception type.
                        try
                        {
                            var intent = new Intent(Intent.ActionView);
                            // Splits on "url=". Without that marker the single part is the whole
                            // URL, which contains ".pdf" because this branch was chosen on that
                            // test. With the marker and no ".pdf" before it, the text after the
                            // first marker becomes the PDF address.
                            var pdfloc = externalUrl.Split("url=");
                            var path = pdfloc[0];
                            if (!path.ToLower().Contains(".pdf"))
                            {
                                path = pdfloc[1];
                            }
                            Android.Net.Uri uri = Android.Net.Uri.Parse(path);
                            intent.SetFlags(ActivityFlags.ClearTop);
                            Intent chooser = Intent.CreateChooser(intent, "Open Pdf");
                            intent.SetDataAndType(uri, "application/pdf");
                            chooser.PutExtra(Intent.ExtraInitialIntents, intent);
                            StartActivity(chooser);
                        }
                        catch (Android.Content.ActivityNotFoundException e)
                        {
                            Toast.MakeText(Context, "Error in opening the file", ToastLength.Long).Show();
                        }
                    };
                }
                else
                {
                    // Native branch: all content comes from local tables keyed by the item id and
                    // the event id.
                    txtLinkedParticipant = view.FindViewById<TextView>(Resource.Id.txtLinkedParticipant);
                    LytForNormal.Visibility = ViewStates.Visible;
                    LytForExternalUrl.Visibility = ViewStates.Gone;

                    infodetailsIconImage = view.FindViewById<CircleImageView>(Resource.Id.infodetailsIconImage);
                    infoDetailImgTxt = view.FindViewById<TextView>(Resource.Id.infoDetailImgTxt);

                    // Media for this item; the id in mContent must parse as an integer here or the
                    // outer catch takes over.
                    listItemsImages = SQLClient.getInstance().GetCustomCategoryMedia(Convert.ToInt32(mContent), GlobleEventId);
                    // 360 images move to their own list and leave listItemsImages, so the grid
                    // below shows only the rest. Example: five media with two of type "360image"
                    // give two entries here and three in the grid. The type match is exact and
                    // case-sensitive.
                    listItems360Images.Clear();
                    listItems360Images.AddRange(listItemsImages.Where(x => x.Type == "360image"));
                    listItemsImages.RemoveAll(x => x.Type == "360image");

                    // informationItem is used unchecked below; a missing row throws and the outer catch
                    // shows the error and returns the partly built view.
                    informationItem = SQLClient.getInstance().GetItemFromCustomCategories(Convert.ToInt32(mContent));

                    // Program links for this item; they drive the related programs list further
                    // down.
                    LinkedProgramsItems = SQLClient.getInstance().GetLinkedPrograms(Convert.ToInt32(mContent), GlobleEventId);

                    InformationHeaderTitle = view.FindViewById<TextView>(Resource.Id.InformationHeaderTitle);
                    txtDescription = view.FindViewById<TextView>(Resource.Id.txtDescription);
                    txtListImag = view.FindViewById<TextView>(Resource.Id.txtListImag);
                    txtLinkedPrograms = view.FindViewById<TextView>(Resource.Id.txtLinkedPrograms);

                    imgCover = view.FindViewById<ImageView>(Resource.Id.imgCover);
                    LinkedProgramListView = view.FindViewById<EventApp.HelperClasses.NonScrollableListView>(Resource.Id.lstCats);
                    linearInformationMap = view.FindViewById<ImageButton>(Resource.Id.linearInformationMap);
                    infoAddressWrapper = view.FindViewById<LinearLayout>(Resource.Id.infoAddressWrapper);
                    linearMediaImages = view.FindViewById<LinearLayout>(Resource.Id.linearMediaImages);
                    infoDetailIcon = view.FindViewById<RelativeLayout>(Resource.Id.infoDetailIcon);
                    txtListImagVr = view.FindViewById<TextView>(Resource.Id.txtListImagVr);
                    descriptionLine = view.FindViewById<View>(Resource.Id.descriptionLine);
                    addressLine = view.FindViewById<View>(Resource.Id.addressLine);
                    linkedParticipantsLine = view.FindViewById<View>(Resource.Id.linkedParticipantsLine);
                    linearParticipantLayout = view.FindViewById<LinearLayout>(Resource.Id.linearParticipantLayout);
                    linInfoAddress = view.FindViewById<LinearLayout>(Resource.Id.linearLayout1);
                    txtStreetAddress = view.FindViewById<TextView>(Resource.Id.txtStreet);
                    txtLocation = view.FindViewById<TextView>(Resource.Id.txtLocation);

                    txtLocation.SetTypeface(FontFactory.GetFontRegular(Activity), TypefaceStyle.Normal);
                    txtStreetAddress.SetTypeface(FontFactory.GetFontRegular(Activity), TypefaceStyle.Normal);
                    txtLinkedParticipant.SetTypeface(FontFactory.GetFontBold(Activity), TypefaceStyle.Normal);
                    InformationHeaderTitle.SetTypeface(FontFactory.GetFontBold(Activity), TypefaceStyle.Normal);
                    txtDescription.SetTypeface(FontFactory.GetFontRegular(Activity), TypefaceStyle.Normal);
                    txtLinkedPrograms.SetTypeface(FontFactory.GetFontBold(Activity), TypefaceStyle.Normal);
                    txtListImag.SetTypeface(FontFactory.GetFontBold(Activity), TypefaceStyle.Normal);
  
                    ViewMedia = view.FindViewById<View>(Resource.Id.viewMedia);
                    ViewRelatedInformation = view.FindViewById<View>(Resource.Id.viewRelInformation);
                    // The icon must be set after infodetailsIconImage and infoDetailImgTxt are
                    // looked up, since SetImageToInformationItem uses both fields.
                    SetImageToInformationItem(informationItem);

                    // Parallel arrays are sized after the 360 removal, so a grid position indexes
                    // the same media in each array and in listItemsImages.
                    var thumbUrl = new string[listItemsImages.Count];
                    var originalUrl = new string[listItemsImages.Count];
                    var IsImage = new bool[listItemsImages.Count];
                    var IsVideo = new bool[listItemsImages.Count];
                    var mediaTitles = new List<string>();
                    // The null-conditional together with == true treats a null id list like an
                    // empty one, which hides the participants section.
                    if (informationItem.LinkedParticipantsIds?.Any() == true)
                    {
                        linkedParticipantsLine.Visibility = ViewStates.Visible;
                        linearParticipantLayout.Visibility = ViewStates.Visible;
                        gridParticipantView = view.FindViewById<GridViewNoScroll>(Resource.Id.gridParticipantView);
                        List<LinkedParticipantViewModel> linkedParticipantList = new List<LinkedParticipantViewModel>();

                        var participants = SQLClient.getInstance().GetParticipants(GlobleEventId, false);
                        if (participants == null || participants.Count == 0)
                        {
                            // An empty participant cache is filled (blocking on the fetch) and read
                            // again before the grid is built.
                            APIClient.getInstance().GetParticipants(AuthToken, GlobleEventId).Wait();
                            participants = SQLClient.getInstance().GetParticipants(GlobleEventId, false);
                        }

                        // Ids are stored as strings, so each ParticipantId is converted before the
                        // lookup. The result keeps the order of the participants table, not of
                        // LinkedParticipantsIds, and ids with no matching participant are dropped.
                        var linkedParticipants = participants.Where(x => informationItem.LinkedParticipantsIds.Contains(Convert.ToString(x.ParticipantId))).ToList();
                        // Built in the same order as linkedParticipants, which lets the click
                        // handler index linkedParticipants by grid position.
                        foreach (var p in linkedParticipants)
                        {
                            linkedParticipantList.Add(new LinkedParticipantViewModel
                            {
                                IconUrl = p.IconUrl,
                                CompanyAndTitle = GetCompanyAndTitleString(p),
                                FirstName = p.FirstName,
                                LastName = p.LastName,
                                ParticipantId = p.ParticipantId
                            });
                        }

                        gridParticipantView.Adapter = new ParticipantGridViewAdapter(this.Context, linkedParticipantList);
                        gridParticipantView.ItemClick += (sender, args) =>
                        {
                            // Opens the details screen for the tapped participant alone, with a
                            // fixed index of 0 and extras that name the caller.
                            Intent i = new Intent(Activity, typeof(ParticipantDetailsSlideActivity));
                            i.PutExtra("IndexId", 0);
                            i.PutExtra("ParticipantId", linkedParticipants[args.Position].ParticipantId.ToString());
                            i.PutExtra("SlideType", "WithOutSearch");
                            i.PutExtra("comeFrom", "LinkedParticipantClick");
                            Activity.StartActivity(i);
                            Activity.OverridePendingTransition(Resource.Animation.abc_slide_in_bottom, Resource.Animation.abc_slide_out_top);
                        };
                    }
                    else
                    {
                        linkedParticipantsLine.Visibility = ViewStates.Gone;
                        linearParticipantLayout.Visibility = ViewStates.Gone;
                    }

                    if (listItemsImages.Count > 0)
                    {
                        // Copies each media's fields into the parallel arrays. Only titles and
                        // thumbnails go to the adapter; the original URLs and type flags are kept
                        // for click handling.
                        for (int i = 0; i < listItemsImages.Count; i++)
                        {
                            thumbUrl[i] = listItemsImages[i].ThumbUrl;
                            originalUrl[i] = listItemsImages[i].Url;
                            IsImage[i] = listItemsImages[i].IsImage;
                            IsVideo[i] = listItemsImages[i].IsVideo;
                            mediaTitles.Add(listItemsImages[i].Title);
                        }

                        gridview = view.FindViewById<GridViewNoScroll>(Resource.Id.gridview);
                        gridview.Adapter = new MediaFilesGridAdapter(Context, mediaTitles, thumbUrl.ToList());
                        gridview.ItemClick += (sender, args) =>
                        {
                            if (IsImage[args.Position])
                            {
                                Intent imageIntent = new Intent(Context, typeof(MediaFullViewActivity));
                                imageIntent.PutExtra("imageurl", listItemsImages[args.Position].Url);
                                imageIntent.PutExtra("imageTitle", listItemsImages[args.Position].Title);
                                StartActivity(imageIntent);
                            }
                            else if (IsVideo[args.Position])
                            {
                                if (Utils.isinpicturemode)
                                {
                                    Toast.MakeText(Context, "Close video in picture in picture mode in order to play this media", ToastLength.Long).Show();
                                    return;
                                }
                                var intent = new Intent(Intent.ActionView);
                                var path = originalUrl[args.Position];
                                Android.Net.Uri uri = Android.Net.Uri.Parse(path);
                                intent.SetDataAndType(uri, "video/*");
                                StartActivity(intent);
                            }
                            // Runs after either branch, and also for media that is neither an
                            // image nor a video, where no activity was started.
                            Activity.OverridePendingTransition(Resource.Animation.abc_slide_in_bottom, Resource.Animation.abc_slide_out_top);
                        };
                    }
                    else
                    {
                        linearMediaImages.Visibility = ViewStates.Gone;
                        ViewMedia.Visibility = ViewStates.Gone;
                    }
                    // The menu event's EnableProgram flag gates the related programs section,
                    // together with the need for at least one program link.
                    var menuEvent = SQLClient.getInstance().GetItemFromMenuEventList(GlobleEventId);
                    if (LinkedProgramsItems.Count > 0 && menuEvent.EnableProgram)
                    {
                        // Cleared first so that building the view again on the same instance does
                        // not duplicate entries.
                        LinkItems.Clear();
                        for (int i = 0; i < LinkedProgramsItems.Count; i++)
                        {
                            LinkItems.Add(new LinkedProgramBaseClass()
                            {
                                Id = LinkedProgramsItems[i].ProgramId,
                                LinkedProgramTitle = LinkedProgramsItems[i].Title
                            });
                        }

                        // The groups of the signed-in participant limit which programs can be
                        // listed.
                        var participant = SQLClient.getInstance().GetParticipantInformation();

                        // Keeps linked programs that are visible to the participant's groups,
                        // ordered by start date and then by title. Example: links to programs 4, 7
                        // and 9, where only 4 and 9 fall in the participant's groups, give a
                        // two-item list sorted by start date.
                        var programListParticpant = SQLClient.getInstance().GetProgramListWithParticipantGroups(GlobleEventId, participant.ParticipantGroups);
                        var ProgramIds = LinkedProgramsItems.Select(x => x.ProgramId).ToList();
                        intesectedPrograms = programListParticpant.Where(x => ProgramIds.Contains(x.programItemId)).OrderBy(x => x.StartDate).ThenBy(x => x.Title).ToList();
                        // A result shorter than the number of links starts a fresh download. In
                        // the example above 2 is not 3, so the fetch runs, and it repeats on each
                        // view while program 7 stays outside the groups. When offline or after a
                        // non-success reply a toast shows, and the shorter list is still
                        // displayed.
                        if (intesectedPrograms == null || intesectedPrograms.Count == 0 || intesectedPrograms.Count != ProgramIds.Count)
                        {
                            ConnectivityManager cm = (ConnectivityManager)Activity.GetSystemService(Context.ConnectivityService);
                            NetworkInfo activeNetwork = cm.ActiveNetworkInfo;
                            if (activeNetwork != null && activeNetwork.IsConnected)
                            {
                                // .Result waits for the download. Only the reply "success" counts
                                // as done; after it the same query and filter run again on the
                                // refreshed tables.
                                string responseData = APIClient.getInstance().GetPrograms(AuthToken, GlobleEventId).Result;
                                if (responseData == "success")
                                {
                                    programListParticpant = SQLClient.getInstance().GetProgramListWithParticipantGroups(GlobleEventId, participant.ParticipantGroups);
                                    ProgramIds = LinkedProgramsItems.Select(x => x.ProgramId).ToList();
                                    intesectedPrograms = programListParticpant.Where(x => ProgramIds.Contains(x.programItemId)).OrderBy(x => x.StartDate).ThenBy(x => x.Title).ToList();
                                }
                                else
                                {
                                    Toast.MakeText(Context, Resources.GetString(Resource.String.toast_sync_data), ToastLength.Short).Show();
                                }
                            }
                            else
                            {
                                Toast.MakeText(Context, Resources.GetString(Resource.String.toast_internet_connection), ToastLength.Short).Show();
                            }
                        }
                        // The adapter receives parallel lists built from the same ordered
                        // sequence, so index i in each refers to the same session; eventIdText is the
                        // stored event id string.
                        LinkedProgramListView.Adapter = new MediaListAdapter(Context, intesectedPrograms.Select(x => x.Title).ToList(), intesectedPrograms.Select(x => x.MainMediaUrl).ToList(),
                            intesectedPrograms.Select(x => x.StartDate).ToList(), intesectedPrograms.Select(x => x.EndDate).ToList(), eventIdText, intesectedPrograms.Select(x => x.HideEndTimeDuration).ToList(), true);
                        // OnListItemClick indexes intesectedPrograms by row position, which
                        // matches the adapter built from that list.
                        LinkedProgramListView.ItemClick += OnListItemClick;
                    }
                    else
                    {
                        // With no links, or with programs disabled, the list, its heading and its
                        // divider all hide.
                        LinkedProgramListView.Visibility = ViewStates.Gone;
                        txtLinkedPrograms.Visibility = ViewStates.Gone;
                        ViewRelatedInformation.Visibility = ViewStates.Gone;
                    }
                    InformationHeaderTitle.Text = informationItem.Name;

                    string html = string.Empty;
                    // Windows line breaks become <br> so they survive HTML rendering; a null
                    // Description counts as empty.
                    html = (informationItem.Description ?? string.Empty).Replace("\r\n", "<br>");
                    // Phone numbers and emails are marked before the HTML is set, and
                    // LinkMovementMethod makes the resulting links tappable.
                    Util.SetTextViewHTML(txtDescription, Context, Utils.MarkPhoneAndEmails(html));
                    txtDescription.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
                    // The comma is added only when a city follows. Example: Address "A" and City
                    // "C" show "A," and "C"; Address "A" alone shows "A".
                    if (!string.IsNullOrEmpty(informationItem.Address) && !string.IsNullOrEmpty(informationItem.City))
                    {
                        txtStreetAddress.Text = informationItem.Address + ",";
                    }
                    else
                    {
                        txtStreetAddress.Text = informationItem.Address;
                    }
                    txtLocation.Text = informationItem.City;

                    // The address block and the map button hide only when both the address and the
                    // city are empty.
                    if (string.IsNullOrEmpty(informationItem.Address) && string.IsNullOrEmpty(informationItem.City))
                    {
                        linInfoAddress.Visibility = ViewStates.Gone;
                        linearInformationMap.Visibility = ViewStates.Gone;
                        infoAddressWrapper.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        linInfoAddress.Visibility = ViewStates.Visible;
                        infoAddressWrapper.Visibility = ViewStates.Visible;
                        // Coordinates are doubles, whose text is never empty, so the "0"
                        // comparison decides. A longitude or latitude of exactly 0 hides the map
                        // button. Example: 4.3 and 52.1 show it; 0 and 52.1 hide it.
                        if (!string.IsNullOrEmpty(informationItem.Longitude.ToString()) && !string.IsNullOrEmpty(informationItem.Latitude.ToString())
                            && informationItem.Longitude.ToString() != "0" && informationItem.Latitude.ToString() != "0")
                        {
                            linearInformationMap.Visibility = ViewStates.Visible;
                            linearInformationMap.Click += (sender, e) =>
                            {
                                // The map screen receives the coordinates, the address and the
                                // item name in a bundle.
                                Intent intent = new Intent(Activity, typeof(MapActivity));
                                Bundle bundle = new Bundle();
                                bundle.PutDouble("Longitude", informationItem.Longitude);
                                bundle.PutDouble("Latitude", informationItem.Latitude);
                                bundle.PutString("Address", informationItem.Address);
                                bundle.PutString("Title", informationItem.Name);
                                intent.PutExtras(bundle);
                                StartActivity(intent);
                                Activity.OverridePendingTransition(Resource.Animation.abc_slide_in_bottom, Resource.Animation.abc_slide_out_top);
                            };
                        }
                        else
                        {
                            linearInformationMap.Visibility = ViewStates.Gone;
                        }
                    }

                    // The divider follows the description: null or empty hides it, while any other
                    // text, even only spaces, shows it.
                    if (string.IsNullOrEmpty(informationItem.Description))
                    {
                        descriptionLine.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        descriptionLine.Visibility = ViewStates.Visible;
                    }

                    if (string.IsNullOrEmpty(informationItem.Address) && string.IsNullOrEmpty(informationItem.City))
                    {
                        addressLine.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        addressLine.Visibility = ViewStates.Visible;
                    }
                }
            }
            catch (Exception err)
            {
                // Errors from every step above end up here; the view is returned as far as it was
                // set up.
                Toast.MakeText(Activity, err.Message, ToastLength.Short).Show();
            }
            return view;
        }


        /// <summary>
        /// Builds the participant subtitle: "Title - Company" when both are present, otherwise
        /// whichever one exists, or an empty string when neither does. Example: Title "Host" and
        /// Company "Org" give "Host - Org".
        /// </summary>
        private string GetCompanyAndTitleString(Participants item)
        {
            if (!string.IsNullOrEmpty(item.Company) && !string.IsNullOrEmpty(item.Title)) {
                return item.Title + " - " + item.Company;
            }
            else if (string.IsNullOrEmpty(item.Company) && !string.IsNullOrEmpty(item.Title)) {
                return item.Title;
            }
            else if (string.IsNullOrEmpty(item.Title) && !string.IsNullOrEmpty(item.Company)) {
                return item.Company;
            }
            return string.Empty;
        }

        /// <summary>
        /// Passes straight through to the base; the web client reads it to decide whether
        /// custom-scheme links may open other apps.
        /// </summary>
        public override bool UserVisibleHint
        {
            get { return base.UserVisibleHint; }
            set { 
                base.UserVisibleHint = value;
            }
        }

        /// <summary>
        /// Releases the PDF resources in page, renderer, descriptor order. Any exception is
        /// swallowed so base.OnStop always runs.
        /// </summary>
        public override void OnStop()
        {
            try
            {
                // The current page is closed first: a renderer with an open page throws on close.
                if (currentPage != null)
                {
                    currentPage.Close();
                    currentPage = null;
                }

                if (pdfRenderer != null)
                {
                    pdfRenderer.Close();
                }

                if (parcelFileDescriptor != null)
                {
                    parcelFileDescriptor.Close();
                }
            }
            catch (Exception ex)
            {
            }
            base.OnStop();
        }

        /// <summary>
        /// Shows the item's icon from its URL when one exists; otherwise it draws the information
        /// glyph inside a circle in the navigation bar colours. Invisible rather than Gone keeps
        /// both views' space reserved, so switching between them does not move the layout.
        /// </summary>
        private void SetImageToInformationItem(CustomCategories informationItem)
        {
            if (informationItem != null && !string.IsNullOrEmpty(informationItem.IconUrl))
            {
                infodetailsIconImage.Visibility = ViewStates.Visible;
                infoDetailImgTxt.Visibility = ViewStates.Invisible;
                // The placeholder shows while the caching loader fetches the icon.
                MyApp.picassoWithCache.Load(informationItem.IconUrl).Placeholder(Resource.Drawable.user_image).Into(infodetailsIconImage);
            }
            else
            {
                infoDetailImgTxt.Visibility = ViewStates.Visible;
                infoDetailImgTxt.SetTextColor(Util.GetColorEx((Activity)Context, Resource.Color.txt_color_on_light));
                infoDetailImgTxt.SetTextColor(Util.GetColorEx((Activity)Context, Resource.Color.txt_color_on_light));

                infoDetailImgTxt.SetTypeface(FontFactory.GetFontAwesome(Context), TypefaceStyle.Normal);
                infoDetailImgTxt.Text = FontAwesomeCodeHelper.INFORMATION;

                // Default look: the glyph in the foreground colour on a circle filled with the
                // background colour.
                infoDetailImgTxt.SetBackgroundColor(Color.ParseColor(Utils.topNavBackgroundColor));
                infoDetailImgTxt.SetTextColor(Color.ParseColor(Utils.topNavForegroundColor));

                GradientDrawable circleDrawable = new GradientDrawable();
                circleDrawable.SetShape(ShapeType.Oval);
                circleDrawable.SetCornerRadius(100f);
                circleDrawable.SetColor(Color.ParseColor(Utils.topNavBackgroundColor).ToArgb());
                circleDrawable.SetStroke(1, Color.ParseColor(Utils.topNavBackgroundColor));

                // On a light navigation background the colours swap: the circle takes the
                // foreground colour and the glyph takes the background colour, so the glyph stays
                // visible against its fill. Example: a white background gives a
                // foreground-coloured disc with a white glyph.
                if (!Util.IsColorDark(Color.ParseColor(Utils.topNavBackgroundColor)))
                {
                    circleDrawable.SetColor(Color.ParseColor(Utils.topNavForegroundColor).ToArgb());
                    circleDrawable.SetStroke(1, Color.ParseColor(Utils.topNavForegroundColor));
                    infoDetailImgTxt.SetTextColor(Color.ParseColor(Utils.topNavBackgroundColor));
                }
                infoDetailImgTxt.Background = circleDrawable;
                infodetailsIconImage.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Downloads the PDF, renders its first page to a WebP file in the cache named after the
        /// item id, and shows it in pdfImage. The work runs on a thread-pool task; only the final
        /// view updates are posted to the main thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void RenderAndCachePdfImage(Context context, string externalUrl)
        {
            lock (this)
            {
                try
                {
                    Task.Run(async () =>
                    {
                        // Uses the same "url=" split as the tap handler to pick the address to
                        // download.
                        var pdfloc = externalUrl.Split("url=");
                        if (pdfloc != null && pdfloc.Count() > 0)
                        {
                            string path = pdfloc[0];
                            string fileName = string.Empty;
                            if (!path.ToLower().Contains(".pdf"))
                            {
                                path = pdfloc[1];
                            }
                            // The cache name comes from the last "/" segment of the full
                            // externalUrl, not of path. Example: a URL ending in /docs/guide.pdf
                            // yields guide.pdf.
                            fileName = externalUrl.Split("/").Last();
                            Java.IO.File pdfFileName = new Java.IO.File(context.CacheDir, fileName);
                            // Opens a connection through the Java networking stack and waits for
                            // it before reading.
                            var conn = new Java.Net.URL(path).OpenConnection();
                            await conn.ConnectAsync();
                            var stream = conn.InputStream;
                            FileOutputStream os = new FileOutputStream(pdfFileName);
                            // The whole response is buffered in memory and written in one call, so
                            // memory use grows with the size of the PDF.
                            using (StreamReader streamReader = new StreamReader(stream))
                            {
                                using (MemoryStream memstream = new MemoryStream())
                                {
                                    streamReader.BaseStream.CopyTo(memstream);
                                    var filedata = memstream.ToArray();
                                    await os.WriteAsync(filedata);
                                }
                            }
                            stream.Close();
                            os.Close();
                            // Read-only descriptor over the downloaded file; PdfRenderer needs a
                            // seekable descriptor, and a file provides one.
                            parcelFileDescriptor = ParcelFileDescriptor.Open(pdfFileName, ParcelFileMode.ReadOnly);
                            //get pdfrender object
                            if (parcelFileDescriptor != null)
                            {
                                pdfRenderer = new PdfRenderer(parcelFileDescriptor);
                                if (pdfRenderer != null)
                                {
                                    // PdfRenderer allows only one open page at a time, so any
                                    // earlier page is closed before page 0 is opened.
                                    if (currentPage != null)
                                    {
                                        currentPage.Close();
                                    }

                                    currentPage = pdfRenderer.OpenPage(0);
                                    //Create bitmap
                                    Bitmap bitmapImage = Bitmap.CreateBitmap(currentPage.Width, currentPage.Height, Bitmap.Config.Argb8888);
                                    // A null clip and a null transform render the whole page
                                    // scaled to fill the bitmap.
                                    currentPage.Render(bitmapImage, null, null, PdfRenderMode.ForDisplay);
                                    Java.IO.File imgFile = new Java.IO.File(context.CacheDir, mContent + ".Webp");
                                    FileStream fileStream = new FileStream(imgFile.Path, FileMode.OpenOrCreate);
                                    // Quality 25 keeps the cached preview small. The file name
                                    // matches the one OnCreateView looks for, so later views load
                                    // the preview directly.
                                    await bitmapImage.CompressAsync(Android.Graphics.Bitmap.CompressFormat.Webp, 25, fileStream);
                                    fileStream.Close();
                                    // View updates are posted to the main thread because this code
                                    // runs on a background task.
                                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                         {
                                             pdfPlaceholderLoaderLayout.Visibility = ViewStates.Gone;
                                             MyApp.picassoWithCache.Load(imgFile).Into(pdfImage);
                                             imgFile.DeleteOnExit();
                                         });

                                }
                            }
                            // The downloaded PDF file is deleted once rendering has been
                            // attempted.
                            pdfFileName.Delete();
                        }
                    });
                }
                catch (Exception ex)
                {
                    Toast.MakeText(Context, "pdf url not parsed correctly.", ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Runs the host's callback once the activity exists, after the base call.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (onFragmentActivityCreated != null) {
                onFragmentActivityCreated();
            }
        }

        public void SetWebView(WebView webview, string externalUrl)
        {
            //Name tag
            webview.Tag = "webview";

            //Must enable javascript 
            webview.Settings.JavaScriptEnabled = true;
            webview.Settings.SupportZoom();
            webview.Settings.SetAppCacheEnabled(true);
            webview.Settings.DomStorageEnabled = true;

            webview.ZoomOut();
            webview.ZoomIn();
            webview.Settings.BuiltInZoomControls = true;
            webview.Settings.LoadWithOverviewMode = true;
            webview.Settings.UseWideViewPort = true;
            // Only API levels above 21 set the mixed content mode, which lets secure pages load
            // some insecure resources.
            if ((int)Android.OS.Build.VERSION.SdkInt > 21)
            {
                webview.Settings.MixedContentMode = Android.Webkit.MixedContentHandling.CompatibilityMode;
            }

            webview.Settings.SetPluginState(WebSettings.PluginState.On);
            var state = webview.Settings.GetPluginState();
            webview.Settings.AllowFileAccess = true;
            if (externalUrl.StartsWith("http://") || externalUrl.StartsWith("https://")) {
                webview.LoadUrl(externalUrl);
            }

            // The web client gets the three toolbar images and this fragment so it can update
            // icons and swap the refresh action. The chrome client is kept in mWebChromeClient for
            // the permission callback.
            webview.SetWebViewClient(new MonkeyWebViewClient(Activity, imgViewBack, imgViewForward, imgRefresh, this));
            mWebChromeClient = new MyWebChromeClient(Context, this);
            webview.SetWebChromeClient(mWebChromeClient);
        }

        /// <summary>
        /// The refresh button stops or reloads the page; each new action replaces the last one.
        /// </summary>
        void SetRefreshClick(EventHandler click)
        {
            // Detaching first keeps exactly one handler attached; on the first call refreshClick
            // is null and removing null changes nothing.
            imgRefresh.Click -= refreshClick;
            refreshClick = click;
            imgRefresh.Click += refreshClick;
        }

        /// <summary>
        /// Opens program details for the tapped row. If the program row is missing locally, it
        /// fetches programs when online; when offline, or after a non-success reply, it stops with
        /// a toast. After a successful fetch it opens the details without reading the row again.
        /// </summary>
        protected async void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The position indexes intesectedPrograms, the list the adapter was built from.
                var t = intesectedPrograms[e.Position];
                var programItem = SQLClient.getInstance().GetItemFromProgramList(t.programItemId);
                if (programItem == null)
                {
                    ConnectivityManager cm = (ConnectivityManager)Activity.GetSystemService(Context.ConnectivityService);
                    NetworkInfo activeNetwork = cm.ActiveNetworkInfo;
                    if (activeNetwork != null && activeNetwork.IsConnected)
                    {

                        string responseData = await APIClient.getInstance().GetPrograms(AuthToken, GlobleEventId);
                        if (responseData != "success")
                        {
                            Toast.MakeText(Context, Resources.GetString(Resource.String.toast_sync_data), ToastLength.Short).Show();
                            return;
                        }
                    }
                    else
                    {
                        Toast.MakeText(Context, Resources.GetString(Resource.String.toast_internet_connection), ToastLength.Short).Show();
                        return;
                    }
                }
                Intent i = new Intent(Activity, typeof(ProgramDetailsSingleActivity));
                i.PutExtra("ProgramId", t.programItemId.ToString());
                StartActivity(i);
                Activity.OverridePendingTransition(Resource.Animation.abc_slide_in_bottom, Resource.Animation.abc_slide_out_top);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Activity, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Stores the item id so the recreated fragment shows the same item.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString(KEY_CONTENT, mContent);
        }

        /// <summary>
        /// Handles the permission request made by the chrome client. When all are granted it
        /// resumes the pending file chooser with the arguments the client kept; any denial sends
        /// the user to settings. An empty grantResults array counts as all granted.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == MyWebChromeClient.PERMISSION_REQUEST)
            {
                bool isAllGranted = true;

                foreach (var item in grantResults)
                {
                    if (item == Android.Content.PM.Permission.Denied)
                    {
                        isAllGranted = false;
                    }
                }

                //All permissions have been granted
                if (isAllGranted)
                {
                    mWebChromeClient.PerformWebOpertation(mWebChromeClient._webView, mWebChromeClient._filePathCallback, mWebChromeClient._fileChooserParams);
                }
                else
                {
                    SettingHelper.GotoSetting((Activity)Context, Resources.GetString(Resource.String.allow_camera));
                }
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }
        /// <summary>
        /// Web client that mirrors the navigation state on the back, forward and refresh images,
        /// and routes custom-scheme and Play Store links to other apps.
        /// </summary>
        class MonkeyWebViewClient : WebViewClient
        {
            private ImageView _imgViewBack;
            private ImageView _imgViewForward;
            private ImageView _imgRefresh;
            private Context context;
            private InformationFragment frag;
            private bool loadingfinished;
            public MonkeyWebViewClient(Context context, ImageView imgViewBack, ImageView imgViewForward, ImageView imgRefresh, InformationFragment frag)
            {
                _imgViewBack = imgViewBack;
                _imgViewForward = imgViewForward;
                _imgRefresh = imgRefresh;
                this.context = context;
                this.frag = frag;
            }

            /// <summary>
            /// On page start the refresh image becomes a close icon and its action becomes
            /// StopLoading, while the back and forward icons follow the history. Both visibility
            /// branches set the same icons and action, and exceptions are swallowed.
            /// </summary>
            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
                try
                {
                    loadingfinished = false;
                    if (frag.UserVisibleHint == true)
                    {
                        _imgRefresh.SetImageResource(Resource.Drawable.wb_close);
                        if (view.CanGoBack())
                        {
                            _imgViewBack.SetImageResource(Resource.Drawable.arrow_back_light);
                        }
                        else
                        {
                            _imgViewBack.SetImageResource(Resource.Drawable.arrow_back_disable);
                        }

                        if (view.CanGoForward())
                        {
                            _imgViewForward.SetImageResource(Resource.Drawable.arrow_forward_light);
                        }
                        else
                        {
                            _imgViewForward.SetImageResource(Resource.Drawable.arrow_forward_disable);
                        }

                        // Each page start replaces the refresh button's action with stopping.
                        frag.SetRefreshClick((sender, e) =>
                        {
                            view.StopLoading();
                        });
                    }
                    else
                    {
                        _imgRefresh.SetImageResource(Resource.Drawable.wb_close);
                        if (view.CanGoBack())
                        {
                            _imgViewBack.SetImageResource(Resource.Drawable.arrow_back_light);
                        }
                        else
                        {
                            _imgViewBack.SetImageResource(Resource.Drawable.arrow_back_disable);
                        }

                        if (view.CanGoForward())
                        {
                            _imgViewForward.SetImageResource(Resource.Drawable.arrow_forward_light);
                        }
                        else
                        {
                            _imgViewForward.SetImageResource(Resource.Drawable.arrow_forward_disable);
                        }

                        frag.SetRefreshClick((sender, e) =>
                        {
                            view.StopLoading();
                        });
                    }
                }
                catch (Exception ex)
                {
                }
            }

            /// <summary>
            /// On finish the refresh image and action switch back to reload and the history icons
            /// update again. A javascript: URL then rewrites the first viewport meta tag to an
            /// initial scale of 1.0 and a maximum scale of 10.0, so the user can zoom in.
            /// Exceptions are swallowed.
            /// </summary>
            public override void OnPageFinished(WebView view, string url)
            {
                loadingfinished = true;
                base.OnPageFinished(view, url);

                try
                {
                    if (frag.UserVisibleHint == true)
                    {
                        _imgRefresh.SetImageResource(Resource.Drawable.refresh_light);

                        if (view.CanGoBack())
                        {
                            _imgViewBack.SetImageResource(Resource.Drawable.arrow_back_light);
                        }
                        else
                        {
                            _imgViewBack.SetImageResource(Resource.Drawable.arrow_back_disable);
                        }

                        if (view.CanGoForward())
                        {
                            _imgViewForward.SetImageResource(Resource.Drawable.arrow_forward_light);
                        }
                        else
                        {
                            _imgViewForward.SetImageResource(Resource.Drawable.arrow_forward_disable);
                        }

                        frag.SetRefreshClick((sender, e) =>
                        {
                            view.Reload();
                        });
                    }
                    else
                    {
                        _imgRefresh.SetImageResource(Resource.Drawable.refresh_light);

                        if (view.CanGoBack())
                        {
                            _imgViewBack.SetImageResource(Resource.Drawable.arrow_back_light);
                        }
                        else
                        {
                            _imgViewBack.SetImageResource(Resource.Drawable.arrow_back_disable);
                        }

                        if (view.CanGoForward())
                        {
                            _imgViewForward.SetImageResource(Resource.Drawable.arrow_forward_light);
                        }
                        else
                        {
                            _imgViewForward.SetImageResource(Resource.Drawable.arrow_forward_disable);
                        }

                        frag.SetRefreshClick((sender, e) =>
                        {
                            view.Reload();
                        });
                    }
                    //fixed autozoom

                    var javascriptCodeToBeExecute = "javascript:document.getElementsByName('viewport')[0].setAttribute('content', 'initial-scale=1.0,maximum-scale=10.0');";

                    view.LoadUrl(javascriptCodeToBeExecute);
                }
                catch (Exception ex)
                {
                }
            }

            /// <summary>
            /// Links with a "://" scheme other than http or https go to an external app when the
            /// fragment is visible. Returning true stops the WebView from loading them. A scheme
            /// such as mailto: has no "://", so it falls to the final branch, which returns false
            /// and lets the WebView handle it.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                bool isVisible = frag.UserVisibleHint;

                if (!request.Url.ToString().StartsWith("http://") &&
                    !request.Url.ToString().StartsWith("https://") &&
                    request.Url.ToString().Contains("://"))
                {
                    // A hidden fragment still consumes the link, so it neither loads in the
                    // WebView nor opens an app.
                    if (!isVisible)
                        return true;

                    var intent = new Intent(Intent.ActionView, request.Url);
                    if (intent.ResolveActivity(context.PackageManager) != null)
                    {
                        context.StartActivity(intent);
                    }
                    else
                    {
                        Toast.MakeText(context, context.Resources.GetString(Resource.String.no_app_to_handle), ToastLength.Short).Show();
                    }
                    return true;
                }
                else if (request.Url.ToString().StartsWith("https://play.google.com/store/apps/details?id"))
                {
                    // Takes the package name between "?id=" and the next "&". Example:
                    // details?id=pkg&hl=en gives pkg, which is then opened through the market
                    // scheme.
                    var appPackageName = request.Url.ToString().Split("?id=")[1].Split("&")[0];
                    var marketUrl = "market://details?id=" + appPackageName;
                    var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(marketUrl));
                    if (intent.ResolveActivity(context.PackageManager) != null)
                    {
                        context.StartActivity(intent);
                    }
                    else
                    {
                        Toast.MakeText(context, context.Resources.GetString(Resource.String.no_app_to_handle), ToastLength.Short).Show();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }
    }
}
