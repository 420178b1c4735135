/*
 * Holds the saved conversion list and the option menu for the file the user picked.
 * LoadFileItemsCommand reloads the list from the JSON in Settings.FileList. ChangeCurrentFileItem
 * sets the current file and then rebuilds the options, which depend on that file's status.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmHelpers;
using MvvmHelpers.Commands;
using Newtonsoft.Json;
using WeltaRa.Gamma.Helpers;
using WeltaRa.Gamma.Models;

namespace WeltaRa.Gamma.ViewModels
{
    public class MainViewModel : BaseNavigationViewModel
    {
        private FileItem _currentFile;

        public MainViewModel()
        {
            // Replaces the whole list each time; the stored default "[]" gives an empty list.
            LoadFileItemsCommand = new Command(() =>
                FileItems.ReplaceRange(JsonConvert.DeserializeObject<List<FileItem>>(Settings.FileList)));
            LoadOptionItemsCommand = new Command(ExecuteLoadOptionItems);
        }

        public ObservableRangeCollection<FileItem> FileItems { get; } = new ObservableRangeCollection<FileItem>();
        public ObservableRangeCollection<OptionItem> FileOptions { get; } = new ObservableRangeCollection<OptionItem>();

        public FileItem CurrentFile
        {
            get => _currentFile;
            set => SetProperty(ref _currentFile, value);
        }

        public Command LoadFileItemsCommand { get; }
        public Command LoadOptionItemsCommand { get; }

        /// <summary>
        /// The current file must be set before the options are rebuilt, since the options are
        /// derived from it.
        /// </summary>
        public void ChangeCurrentFileItem(FileItem fileItem)
        {
            CurrentFile = fileItem;
            LoadOptionItemsCommand.Execute(null);
        }

        /// <summary>
        /// Passes the call straight to _microService and returns its task.
        /// </summary>
        public Task<string> ConvertFile(string fileName, string outputType)
        {
            return _microService.ConvertFile(fileName, outputType);
        }

        /// <summary>
        /// A finished file offers Open, Share, Rename and Delete. Any other status, failed or in
        /// progress, offers Retry and Delete. With no current file, the menu is empty.
        /// </summary>
        private void ExecuteLoadOptionItems()
        {
            var options = new List<OptionItem>();
            if (CurrentFile != null)
            {
                if (CurrentFile.FileStatus == FileStatus.Done)
                {
                    options.Add(new OptionItem { Title = "Open", Icon = "ic_open_in_new_black_24dp", Command = OptionCommand.Open });
                    options.Add(new OptionItem { Title = "Share", Icon = "ic_share_black_24dp", Command = OptionCommand.Share });
                    options.Add(new OptionItem { Title = "Rename", Icon = "ic_edit_black_24dp", Command = OptionCommand.Rename });
                }
                else
                {
                    options.Add(new OptionItem { Title = "Retry", Icon = "ic_refresh_black_24dp", Command = OptionCommand.Retry });
                }
                options.Add(new OptionItem { Title = "Delete", Icon = "ic_delete_black_24dp", Command = OptionCommand.Delete });
            }
            FileOptions.ReplaceRange(options);
        }
    }
}
