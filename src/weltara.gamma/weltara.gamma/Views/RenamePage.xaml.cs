/*
 * A popup renames a file item's output file on disk and keeps the stored file list in step.
 * OnAppearing fills the text box with the current name minus its extension. OK checks that the
 * target path is free and the source exists, moves the file, rewrites the matching entry in the
 * JSON held in Settings.FileList, reloads the view model's list and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PCLStorage;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using WeltaRa.Gamma.Helpers;
using WeltaRa.Gamma.Interfaces;
using WeltaRa.Gamma.Models;
using WeltaRa.Gamma.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeltaRa.Gamma.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RenamePage : PopupPage
    {
        /// <summary>
        /// The as cast gives null when the binding context is not a MainViewModel.
        /// </summary>
        protected MainViewModel ViewModel => BindingContext as MainViewModel;
        public FileItem FileItem { get; set; }

        public RenamePage(FileItem fileItem)
        {
            InitializeComponent();

            FileItem = fileItem;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            txtRename.Text = Path.GetFileNameWithoutExtension(FileItem.Output.FileName);
            txtRename.Focus();
        }

        private async void Cancel_OnClicked(object sender, EventArgs e)
        {
            await PopupNavigation.PopAsync();
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // Only empty text is refused; whitespace-only names get through.
            if (txtRename.Text.Length <= 0)
                return;
            var oldFileFolder = Path.GetDirectoryName(FileItem.Output.FilePath);
            // The extension is always kept, e.g. /docs/a.pdf renamed to "b" becomes /docs/b.pdf.
            var newFilePath = Path.Combine(oldFileFolder, txtRename.Text + FileItem.Output.Extension);

            // Renaming to the current name also stops here, because that path already exists.
            var verifyNewFile = await FileSystem.Current.GetFileFromPathAsync(newFilePath);
            if (verifyNewFile != null)
            {
                "Filename already exists.".ToToast(ToastNotificationType.Info);
                return;
            }
            var file = await FileSystem.Current.GetFileFromPathAsync(FileItem.Output.FilePath);
            if (file == null)
            {
                "File not found".ToToast(ToastNotificationType.Info);
                return;
            }
            await file.MoveAsync(newFilePath);
            var fileList = JsonConvert.DeserializeObject<List<FileItem>>(Settings.FileList);
            // Entries are matched by Id; with no match the file stays moved but the list and view
            // are not updated.
            var fileItem = fileList.FirstOrDefault(p => p.Id == FileItem.Id);
            if (fileItem != null)
            {
                fileItem.Output.FilePath = newFilePath;
                fileItem.Output.FileName = Path.GetFileName(newFilePath);
                Settings.FileList = JsonConvert.SerializeObject(fileList);
                ViewModel.LoadFileItemsCommand.Execute(null);
            }
            await PopupNavigation.PopAsync();
        }
    }
}
