/*
 * Lets the user pick a PDF, uploads it to a remote service, waits for the server to convert it to
 * .xlsx, downloads the result into the app's root folder and lists the converted files. Each new
 * conversion gets a hand-built card at the top of containerNewItem. UploadFile, ConvertFile and
 * DownloadFile chain through completion events, and each step finds the card's progress bar, busy
 * indicator and status label by fixed child positions while updating FileItem.FileStatus. When a
 * step ends, RefreshListView writes the item into the JSON list kept in Settings.FileList, removes
 * the card and reloads the view model. Settings also hold LastConverted, which limits how often
 * non-unlimited users can convert, plus the rate-app counters read after a download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FormsToolkit;
using Newtonsoft.Json;
using PCLStorage;
using Plugin.Connectivity;
using Plugin.DeviceInfo;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfNavigationDrawer.XForms;
using WeltaRa.Gamma.Helpers;
using WeltaRa.Gamma.IAP;
using WeltaRa.Gamma.Interfaces;
using WeltaRa.Gamma.Models;
using WeltaRa.Gamma.Renderers.View;
using WeltaRa.Gamma.Renderers.ListView;
using WeltaRa.Gamma.Renderers.ProgressBar;
using WeltaRa.Gamma.Renderers.AdMob;
using WeltaRa.Gamma.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FileInfo = WeltaRa.Gamma.Models.FileInfo;

namespace WeltaRa.Gamma.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage {
        /// <summary>
        /// Created once per page and used as the binding context. Its IsInitialized flag stops the
        /// one-time setup in OnAppearing from running again.
        /// </summary>
        public MainViewModel ViewModel { get; } = new MainViewModel();

        public MainPage() {
            InitializeComponent();
            BindingContext = ViewModel;

            // The floating button goes through AddButtonClicked, so the conversion limit is
            // checked before the picker opens.
            fab.Clicked += AddButtonClicked;

            // The message key is shared app-wide, so unsubscribing first leaves a single handler
            // even if the page is built more than once. This handler calls PerformAddButton
            // directly, without the CanPerformConvert check that the buttons apply.
            MessagingService.Current.Unsubscribe(Constants.MessageKeys.ConversionSelected);
            MessagingService.Current.Subscribe(Constants.MessageKeys.ConversionSelected, async (service) => {
                await PerformAddButton();
            });
        }

        protected override async void OnAppearing() {
            base.OnAppearing();
            // OnAppearing can run every time the page is shown again. The flag is set before the
            // first await, so the connectivity alert, the data loads and the banner insertion
            // happen once, and the banner is never added twice.
            if (ViewModel.IsInitialized) {
                return;
            }

            ViewModel.IsInitialized = true;

            // The alert only informs the user; loading continues either way.
            if (!CrossConnectivity.Current.IsConnected) {
                await this.DisplayAlert("No Internet Connection",
                    "No Internet connection. Make sure Wi-Fi or cellular data is turned on, then try again", "OK");
            }

            ViewModel.LoadFileItemsCommand.Execute(null);
            ViewModel.LoadOptionItemsCommand.Execute(null);

            // Awaited before Settings.HasAds is read below, so the ad decision is made after the
            // purchase data has loaded.
            await IAPHelper.EnsureDataLoaded();

            if (Helpers.Settings.HasAds) {
                // The banner is appended as the last child of stackMainLayout, below the page
                // content.
                var anAd = new AdMobView() {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    AdSize = AdSizeEx.SmartBanner,
                    AdUnitId = AdmobId.AdsSmallBanner
                };
                stackMainLayout.Children.Add(anAd);
            }
        }

        protected override bool OnBackButtonPressed() {
            // Back first closes an open drawer and returns true, which consumes the press.
            if (sfNavigationDrawer.IsOpen) {
                sfNavigationDrawer.ToggleDrawer();
                return true;
            }

            if (Navigation.NavigationStack.Count == 1) {
                // DisplayAlert is not awaited because this override must return a bool straight
                // away. ContinueWith closes the app only when the user picks Yes, and returning
                // true keeps the page open in the meantime.
                DisplayAlert("Quit", "Are you sure you want to quit the app?", "Yes", "No").ContinueWith(task => {
                    if (task.Result) {
                        DependencyService.Get<IDevice>().Close();
                    }
                });
                return true;
            }

            return base.OnBackButtonPressed();
        }

        private void AddItem_OnClicked(object sender, EventArgs e) {
            // The menu item reuses the button handler, so the same purchase gate applies.
            AddButtonClicked(null, null);
        }

        /// <summary>
        /// Deletes every file in the file service's root folder, then stores an empty JSON array as
        /// the file list and reloads. An exception, even from a single delete, ends the loop and is
        /// swallowed. Files deleted before the failure stay deleted, and the stored list is not
        /// reset.
        /// </summary>
        private async void ClearAllItem_OnClicked(object sender, EventArgs e) {
            try {
                var answer = await DisplayAlert("Clear all", "Are you sure you want to delete all converted files?", "Yes", "No");
                if (!answer) return;

                var savedFiles = await DependencyService.Get<IFileService>().RootFolder.GetFilesAsync();
                foreach (IFile file in savedFiles) {
                    await file.DeleteAsync();
                }

                Helpers.Settings.FileList = JsonConvert.SerializeObject(new List<FileItem>());
                ViewModel.LoadFileItemsCommand.Execute(null);
            }
            catch (Exception) {
                // ignored
            }
        }

        private void Info_OnTapped(object sender, EventArgs e) {
            // The icon's Tag holds the Id of its file item. If no item matches, null is passed on
            // to ChangeCurrentFileItem.
            var id = ((IconView)sender).Tag;
            var fileItem = ViewModel.FileItems.FirstOrDefault(p => p.Id == id);
            ViewModel.ChangeCurrentFileItem(fileItem);

            // Each option row is 50 high and the header 61, with no footer. For example, 4 options
            // give 4*50+61 = 261.
            sfNavigationDrawer.DrawerHeight = (ViewModel.FileOptions.Count * 50) + 61;
            sfNavigationDrawer.DrawerHeaderHeight = 61;
            sfNavigationDrawer.DrawerFooterHeight = 0;
            DependencyService.Get<IToggleDrawer>().ToggleDrawer();
        }

        private void FileItems_OnItemTapped(object sender, ItemTappedEventArgs e) {
            ((ListViewEx)sender).SelectedItem = null;

            var fileItem = e.Item as FileItem;
            DependencyService.Get<IFileService>().OpenFile(fileItem?.Output.FilePath, true);
        }

        private async void FileOptions_OnItemTapped(object sender, ItemTappedEventArgs e) {
            ((ListViewEx)sender).SelectedItem = null;
            // The drawer is closed before the action runs. Every action works on
            // ViewModel.CurrentFile, which Info_OnTapped set when the drawer was opened.
            DependencyService.Get<IToggleDrawer>().ToggleDrawer();

            var fileItem = ViewModel.CurrentFile;
            var command = ((OptionItem)e.Item).Command;
            switch (command) {
                case OptionCommand.Open:
                    DependencyService.Get<IFileService>().OpenFile(fileItem?.Output.FilePath, true);
                    break;
                case OptionCommand.Share:
                    DependencyService.Get<IFileService>().SendFile(fileItem?.Output.FilePath, false);
                    break;
                case OptionCommand.Rename:
                    await PopupNavigation.PushAsync(new RenamePage(fileItem) {BindingContext = ViewModel});
                    break;
                case OptionCommand.Delete:
                    // Delete removes only the stored record, scanning backwards and stopping at
                    // the first matching Id. The output file on disk is left untouched.
                    var fileList = JsonConvert.DeserializeObject<List<FileItem>>(Helpers.Settings.FileList);
                    for (var i = fileList.Count - 1; i >= 0; i--) {
                        if (fileList[i].Id == fileItem.Id) {
                            fileList.RemoveAt(i);
                            break;
                        }
                    }

                    Helpers.Settings.FileList = JsonConvert.SerializeObject(fileList);
                    ViewModel.LoadFileItemsCommand.Execute(null);
                    break;
                case OptionCommand.Retry:
                    // Retry drops the old record and reloads the list. It then builds a fresh item
                    // that reuses the original Input with a new .xlsx Output and runs it through
                    // the same card and upload path as a new pick.
                    var savedList = JsonConvert.DeserializeObject<List<FileItem>>(Helpers.Settings.FileList);
                    var saved = savedList.FirstOrDefault(p => p.Id == fileItem.Id);
                    savedList.Remove(saved);
                    Helpers.Settings.FileList = JsonConvert.SerializeObject(savedList);
                    ViewModel.LoadFileItemsCommand.Execute(null);

                    var newFileItem = new FileItem {
                        Input = fileItem.Input,
                        Output = new FileInfo {
                            Extension = ".xlsx",
                            Icon = FileExtensions.DefaultIcon(".xlsx")
                        },
                        FileStatus = FileStatus.Init
                    };

                    // Retry stamps LastConverted like a normal conversion but does not call
                    // CanPerformConvert.
                    Helpers.Settings.LastConverted = DateTime.UtcNow;

                    var newElement = CreateNewItem(newFileItem);
                    await UploadFile(newElement, newFileItem);
                    break;
            }
        }

        private async void AddButtonClicked(object sender, EventArgs e) {
            // When the limit is reached, the purchase popup is shown instead of the picker.
            if (!CanPerformConvert()) {
                await PopupNavigation.PushAsync(new ConfirmPurchase() { BindingContext = ViewModel });
                return;
            }

            await PerformAddButton();
        }

        /// <summary>
        /// Allows a conversion when the user is unlimited or when more than two hours have passed
        /// since LastConverted. With a last conversion at 10:00 UTC, 11:59 gives false, 12:00
        /// exactly also gives false because the comparison is strict, and 12:01 gives true.
        /// </summary>
        private bool CanPerformConvert() {
            if (Helpers.Settings.IsUnlimited) return true;

            if ((DateTime.Now.ToUniversalTime() - Helpers.Settings.LastConverted.ToUniversalTime()) >
                TimeSpan.FromHours(2)) {
                return true;
            }

            return false;
        }

        private async Task PerformAddButton() {
            // A null result means the picker was cancelled.
            var file = await CrossFilePicker.Current.PickFile(new[] {"application/pdf"});
            if (file == null) return;

            // The picker is asked for the PDF MIME type, but the extension is also checked with
            // IsPdf, and any other file stops here with a toast.
            if (!Path.GetExtension(file.FilePath).IsPdf()) {
                "You must select a PDF file".ToToast(ToastNotificationType.Info);
                return;
            }

            // FileSize is the length of the picked bytes. The output starts with only its
            // extension and icon; name, path and size are filled in after the download.
            var fileItem = new FileItem {
                Input = new FileInfo {
                    FileName = file.FileName,
                    FilePath = file.FilePath,
                    FileSize = file.DataArray.Length,
                    Extension = Path.GetExtension(file.FilePath).ToLower(),
                    Icon = FileExtensions.DefaultIcon(Path.GetExtension(file.FilePath))
                },
                Output = new FileInfo {
                    Extension = ".xlsx",
                    Icon = FileExtensions.DefaultIcon(".xlsx")
                },
                FileStatus = FileStatus.Init
            };

            // Stamped before the upload starts, so a failed upload still counts toward the
            // two-hour limit.
            Helpers.Settings.LastConverted = DateTime.UtcNow;

            var element = CreateNewItem(fileItem);
            await UploadFile(element, fileItem);
        }

        /// <summary>
        /// Builds the card tree that the transfer methods index into: newFile, then a Frame, then a
        /// StackLayout holding containerItem and containerProgress. containerItem holds the icon
        /// and containerInfo; containerInfo holds the name label and a row of the date/size label
        /// and the status label. containerProgress holds the bar and the busy indicator. Reordering
        /// any of these children breaks the lookups in UploadFile, ConvertFile and DownloadFile.
        /// </summary>
        private StackLayout CreateNewItem(FileItem fileItem) {
            var newFile = new StackLayout {
                Padding = new Thickness(0, 0, 0, 5),
                Spacing = 0
            };

            var frame = new Frame {
                OutlineColor = Color.Accent,
                Padding = 0
            };

            var containerItem = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
                Spacing = 0
            };

            var icon = new StackLayout {
                Spacing = 0,
                WidthRequest = 40,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    new Image {
                        Source = fileItem.Input.Icon,
                        Opacity = 0.3,
                        HeightRequest = 30,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    }
                }
            };

            var containerInfo = new StackLayout {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    new Label {
                        Text = fileItem.Input.FileName,
                        HeightRequest = 32,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        VerticalTextAlignment = TextAlignment.End,
                        TextColor = Color.Black,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation
                    },
                    new StackLayout {
                        Orientation = StackOrientation.Horizontal,
                        Padding = 0,
                        Spacing = 0,
                        HeightRequest = 28,
                        Children = {
                            new Label {
                                // Shows the full month name and day, for example "March 05", a
                                // bullet, then the size text from DisplayFileSize.
                                Text =  $"{fileItem.CreatedAt:MMMM dd} \u2022 {fileItem.DisplayFileSize(fileItem.Input.FileSize)}",
                                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                                VerticalTextAlignment = TextAlignment.Start,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                LineBreakMode = LineBreakMode.TailTruncation
                            },
                            new Label {
                                Text = "Uploading: 0%",
                                Margin = new Thickness(0, 0, 10, 0),
                                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                                VerticalTextAlignment = TextAlignment.Start,
                                HorizontalOptions = LayoutOptions.End,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                LineBreakMode = LineBreakMode.TailTruncation
                            }
                        }
                    }
                }
            };

            // The negative top and bottom margins pull the progress row up against the info row
            // and down to the frame edge.
            var containerProgress = new StackLayout() {
                Padding = new Thickness(0),
                Spacing = 0,
                Margin = new Thickness(0,-10,0,-6),
                Children =
                {
                    new ProgressBarEx
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.End,
                        Progress = 0,
                        Margin = 0,
                        BarColor = ColorEx.Primary
                    },
                    new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator
                    {
                        AnimationType = Syncfusion.SfBusyIndicator.XForms.AnimationTypes.Slider,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        HeightRequest = 10,
                        WidthRequest = 100,
                        Margin = new Thickness(0,0,0,6),
                        TextColor = ColorEx.Primary
                    }
                }
            };

            containerItem.Children.Add(icon);
            containerItem.Children.Add(containerInfo);
            frame.Content = new StackLayout() {
                Spacing = 0,
                Padding = 0,
                Margin = 0,
                Children =
                {
                    containerItem,
                    containerProgress
                }
            };

            newFile.Children.Add(frame);

            // Inserting at index 0 puts the newest card on top.
            containerNewItem.Children.Insert(0, newFile);

            return newFile;
        }

        /// <summary>
        /// Marks the item Uploading and sends the input file. The completion event hands the
        /// server's file name to ConvertFile, and failures end in RefreshListView with
        /// UploadFailed.
        /// </summary>
        private async Task UploadFile(StackLayout element, FileItem fileItem) {
            try {
                fileItem.FileStatus = FileStatus.Uploading;

                // Path to the bar: element.Children[0] is the Frame, its content's [1] is
                // containerProgress, and [0] there is the bar. The status label is reached through
                // containerItem [0], containerInfo [1] and the inner row [1].
                var progressBar =
                    (((element.Children[0] as Frame).Content as StackLayout).Children[1] as StackLayout).Children[0] as
                    ProgressBarEx;
                var indicator =
                    (((element.Children[0] as Frame).Content as StackLayout).Children[1] as StackLayout).Children[1] as
                    Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator;
                var lblProgress =
                    (((((element.Children[0] as Frame).Content as StackLayout).Children[0] as StackLayout).Children[1] as
                        StackLayout)
                    .Children[1] as StackLayout).Children[1] as Label;

                // If any lookup fails, the method returns without uploading. The item stays
                // Uploading and is never added to the stored list.
                if (progressBar == null || lblProgress == null || indicator == null) return;

                progressBar.IsVisible = true;
                progressBar.Progress = 0;

                indicator.IsVisible = false;

                lblProgress.Text = "Uploading: 0%";

                // A new client per upload keeps each card's event handlers apart. A shared
                // instance would keep earlier cards' handlers attached.
                var webClientEx = DependencyService.Get<IWebClientEx>(DependencyFetchTarget.NewInstance);

                webClientEx.UploadProgressChanged += (sender, args) => {
                        // The value is capped at 100 and the float divisor keeps the result
                        // fractional. For example, 57 shows "Uploading: 57%" and sets the bar to
                        // 0.57.
                        lblProgress.Text = $"Uploading: {Math.Min(args.ProgressPercentage, 100)}%";
                        progressBar.Progress = Math.Min(args.ProgressPercentage, 100)/100f;
                    };

                webClientEx.UploadFileCompleted += async (sender, args) => {
                    lblProgress.Text = "Upload completed";
                    progressBar.Progress = 0;
                   
                    // UserState's text is taken as the server-side name of the uploaded file, and
                    // an empty name counts as a failed upload.
                    if (string.IsNullOrEmpty(args.UserState.ToString())) {
                        fileItem.FileStatus = FileStatus.UploadFailed;
                        RefreshListView(element, fileItem);
                    } else {
                        // Conversion starts from the event handler, so the catch block in
                        // UploadFile does not cover it. ConvertFile catches its own failures.
                        await ConvertFile(element, fileItem, args.UserState.ToString());
                    }
                };

                var device = DependencyService.Get<IDevice>();
                // Arguments fill UploadFileUrl's placeholders by position: platform, device id,
                // model, OS version, package name, version code, then the unlimited flag.
                var url =
                    string.Format(Constants.ServiceUrl.UploadFileUrl, CrossDeviceInfo.Current.Platform, CrossDeviceInfo.Current.Id, CrossDeviceInfo.Current.Model, CrossDeviceInfo.Current.Version, device.PackageName, device.VersionCode, Helpers.Settings.IsUnlimited);

                await webClientEx.UploadFile(new[] {fileItem.Input.FilePath}, url);
            }
            catch (Exception) {
                // Any exception while setting up or starting the upload finishes the item as
                // UploadFailed.
                fileItem.FileStatus = FileStatus.UploadFailed;
                RefreshListView(element, fileItem);
            }
        }

        /// <summary>
        /// Runs the server-side conversion, which reports no progress, so the bar is hidden and the
        /// busy indicator shown. An empty result or an exception finishes the item as
        /// ConvertFailed.
        /// </summary>
        private async Task ConvertFile(StackLayout element, FileItem fileItem, string uploadedFileName) {
            try {
                fileItem.FileStatus = FileStatus.Converting;

                var progressBar =
                    (((element.Children[0] as Frame).Content as StackLayout).Children[1] as StackLayout).Children[0] as
                    ProgressBarEx;
                var indicator =
                    (((element.Children[0] as Frame).Content as StackLayout).Children[1] as StackLayout).Children[1] as
                    Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator;
                var lblProgress =
                    (((((element.Children[0] as Frame).Content as StackLayout).Children[0] as StackLayout).Children[1] as
                        StackLayout)
                    .Children[1] as StackLayout).Children[1] as Label;

                if (progressBar == null || lblProgress == null || indicator == null) return;

                progressBar.IsVisible = false;
                indicator.IsVisible = true;

                lblProgress.Text = "Converting...";

                // Sends the uploaded name and the target extension (".xlsx" from the output info).
                // The returned name is what DownloadFile fetches.
                var convertedFileName = await ViewModel.ConvertFile(uploadedFileName, fileItem.Output.Extension);

                if (string.IsNullOrEmpty(convertedFileName)) {
                    fileItem.FileStatus = FileStatus.ConvertFailed;
                    RefreshListView(element, fileItem);
                    return;
                }

                await DownloadFile(element, fileItem, convertedFileName);
            }
            catch (Exception) {
                fileItem.FileStatus = FileStatus.ConvertFailed;
                RefreshListView(element, fileItem);
            }
        }

        /// <summary>
        /// Downloads the converted file into the root folder and fills in the output info. It marks
        /// the item Done or DownloadFailed and then shows either the rate popup or an interstitial
        /// ad.
        /// </summary>
        private async Task DownloadFile(StackLayout element, FileItem fileItem, string convertedFileName) {
            try {
                fileItem.FileStatus = FileStatus.Downloading;

                var progressBar =
                    (((element.Children[0] as Frame).Content as StackLayout).Children[1] as StackLayout).Children[0] as
                    ProgressBarEx;
                var indicator =
                    (((element.Children[0] as Frame).Content as StackLayout).Children[1] as StackLayout).Children[1] as
                    Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator;
                var lblProgress =
                    (((((element.Children[0] as Frame).Content as StackLayout).Children[0] as StackLayout).Children[1] as
                        StackLayout)
                    .Children[1] as StackLayout).Children[1] as Label;

                if (progressBar == null || lblProgress == null || indicator == null) return;

                progressBar.IsVisible = true;
                progressBar.Progress = 0;

                indicator.IsVisible = false;

                lblProgress.Text = "Downloading: 0%";

                // A new instance is used for the same reason as in UploadFile, so each card keeps
                // its own handlers.
                var webClientEx = DependencyService.Get<IWebClientEx>(DependencyFetchTarget.NewInstance);

                webClientEx.DownloadProgressChanged += (sender, args) => {
                    // The percentage is capped at 100 and shown as a whole number.
                    lblProgress.Text = $"Downloading: {Convert.ToInt32(Math.Min(args.Percentage, 100))}%";
                    progressBar.Progress = Math.Min(args.Percentage, 100)/100;
                };

                webClientEx.DownloadFileCompleted += async (sender, args) => {
                    lblProgress.Text = "Download completed";
                    progressBar.Progress = 0;

                    // An empty payload is treated as a failed download.
                    if (args.DataArray.Length != 0) {
                        var rootDir = DependencyService.Get<IFileService>().RootFolder;
                        // "report.pdf" becomes "report.xlsx". With GenerateUniqueName, an existing
                        // file makes the new one get a different name, so the output fields below
                        // are read back from the created file, not from the requested name.
                        var fileName = Path.GetFileNameWithoutExtension(fileItem.Input.FileName) + fileItem.Output.Extension;
                        var file = await rootDir.CreateFileAsync(fileName, CreationCollisionOption.GenerateUniqueName);
                        var stream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite);
                        using (stream) {
                            stream.Write(args.DataArray, 0, args.DataArray.Length);
                        }

                        fileItem.FileStatus = FileStatus.Done;
                        fileItem.Output.FileName = file.Name;
                        fileItem.Output.FilePath = file.Path;
                        fileItem.Output.Extension = Path.GetExtension(file.Path);
                        fileItem.Output.FileSize = args.DataArray.Length;

                        // Output fields are set before this call, so the stored record carries the
                        // final name, path and size.
                        RefreshListView(element, fileItem);

                        // After a successful download, the rate popup and the interstitial are
                        // exclusive: the popup wins when due, and showing it resets its timer and
                        // open count.
                        if (ShouldShowRateApp()) {
                            Helpers.Settings.LastShowRateApp = DateTime.UtcNow;
                            Helpers.Settings.AppOpenCount = 0;
                            await PopupNavigation.PushAsync(new RateAppPage());
                        } else if (Helpers.Settings.HasAds) {
                            DependencyService.Get<IAdMobInterstitial>().Show();
                        }
                    } else {
                        fileItem.FileStatus = FileStatus.DownloadFailed;
                        RefreshListView(element, fileItem);
                    }
                };

                // The converted name is URI-escaped before it is placed into the download URL
                // template.
                await webClientEx.DownloadFile(string.Format(Constants.ServiceUrl.DownloadFileUrl, Uri.EscapeDataString(convertedFileName)));
            }
            catch (Exception) {
                fileItem.FileStatus = FileStatus.DownloadFailed;
                RefreshListView(element, fileItem);
            }
        }

        /// <summary>
        /// Persists a finished item the first time it is reported, inserting it first to keep
        /// newest-first order, and removes its card because the reloaded list now shows it. If the
        /// Id is already stored, the record is not updated and only the list reloads.
        /// </summary>
        private void RefreshListView(StackLayout element, FileItem fileItem) {
            var fileList = JsonConvert.DeserializeObject<List<FileItem>>(Helpers.Settings.FileList);
            if (fileList.All(p => p.Id != fileItem.Id)) {
                fileList.Insert(0, fileItem);
                Helpers.Settings.FileList = JsonConvert.SerializeObject(fileList);
                containerNewItem.Children.Remove(element);
            }

            ViewModel.LoadFileItemsCommand.Execute(null);
        }

        /// <summary>
        /// Only when CanShowRateApp is set. A popup never shown before (LastShowRateApp still
        /// MinValue) is shown at once. Otherwise it needs more than three days since the last
        /// showing and at least 3 app opens: four days with 2 opens gives false, and with 3 opens
        /// gives true.
        /// </summary>
        private bool ShouldShowRateApp() {
            if (Helpers.Settings.CanShowRateApp) {
                if (Helpers.Settings.LastShowRateApp == DateTime.MinValue) {
                    return true;
                }
                if (DateTime.UtcNow - Helpers.Settings.LastShowRateApp.ToUniversalTime() >
                    TimeSpan.FromDays(3) && Helpers.Settings.AppOpenCount >= 3) {
                    return true;
                }
            }

            return false;
        }
    }
}
