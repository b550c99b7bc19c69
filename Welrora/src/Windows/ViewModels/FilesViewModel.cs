/*
 * Shows the user's file messages in two bound lists, Private and Public, and lets the user change
 * a file's alias and members. Init loads the local file store, asks the service for changes since
 * the last sync through LoadFiles, and then sorts the resulting view models into the two lists.
 * The commands switch each file's visual state and load history for files the user owns. SaveFile
 * pushes alias and member changes to the service and moves the file between lists. Init must
 * finish before any command runs, because the commands iterate _files.
 */
using Welrora.Core;
using Welrora.Core.Extensions;
using Welrora.Windows.Common;
using Welrora.Windows.Common.Service;
using Welrora.Windows.WelroraService;
using Welrora.Windows.Models;
using Welrora.Windows.Properties;
using Welrora.Web.service.Entities.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Welrora.Windows.ViewModels
{
	public class FilesViewModel : BaseViewModel
	{
		/// <summary>
		/// Every loaded view model; the state commands walk it so that each file except the chosen
		/// one is reset to Normal.
		/// </summary>
		private List<FileViewModel> _files;
		private ObservableCollection<FileViewModel> _public;
		private ObservableCollection<FileViewModel> _private;

		public FilesViewModel()
		{
			ShowFileAliasCommand = new RelayCommand<FileViewModel>(ShowFileAlias);
			ShowMembersCommand = new RelayCommand<FileViewModel>(ShowMembers);
			ShowHistoryCommand = new RelayCommand<FileViewModel>(ShowHistory);
			SaveFileCommand = new RelayCommand<FileViewModel>(SaveFile);
		}

		public ObservableCollection<FileViewModel> Public
		{
			get { return _public; }
			set
			{
				_public = value;
				OnPropertyChanged(nameof(Public));
			}
		}

		public ObservableCollection<FileViewModel> Private
		{
			get { return _private; }
			set
			{
				_private = value;
				OnPropertyChanged(nameof(Private));
			}
		}

		/// <summary>
		/// Puts only the chosen file into alias-editing state and returns every other file to
		/// Normal, so only one file is expanded at a time.
		/// </summary>
		private void ShowFileAlias(FileViewModel file)
		{
			foreach (var item in _files)
				item.State = item == file ? FileViewModel.VisualState.ShowFileAlias : FileViewModel.VisualState.Normal;
			LoadHistory(file);
		}

		private void ShowMembers(FileViewModel file)
		{
			foreach (var item in _files)
				item.State = item == file ? FileViewModel.VisualState.ShowMembers : FileViewModel.VisualState.Normal;
			LoadHistory(file);
		}

		/// <summary>
		/// Works as a toggle: the clicked file enters ShowHistory only if it is currently Normal,
		/// otherwise it goes back to Normal like all the others.
		/// </summary>
		private void ShowHistory(FileViewModel file)
		{
			foreach (var item in _files)
				item.State = item == file && file.State == FileViewModel.VisualState.Normal
					? FileViewModel.VisualState.ShowHistory : FileViewModel.VisualState.Normal;
			LoadHistory(file);
		}

		private async void SaveFile(FileViewModel file)
		{
			// The stored message is fetched for its encrypted header; on an error or an empty
			// response the method returns before anything is changed.
			var response = await Task.Factory.StartNew(() => App.Service.GetMessage(file.Id.ToString()));
			if (response.Error != null || response.Response == null)
				return;
			var fileModel = App.Storage.Files.First(x => x.Id == file.Id);
			fileModel.Alias = file.FileAlias;

			Dictionary<Guid, byte[]> headers = null;
			// Headers are rebuilt only when the member set differs by Id; the dictionary maps
			// device Id to public key, starting from the user's own devices and adding the current
			// device if it is missing. The All checks keep keys unique, since Dictionary.Add
			// throws on a duplicate key, and members with no stored contact add nothing.
			if (!fileModel.Members.Equals(file.Members, (x, y) => x.Id == y.Id))
			{
				var dictionary = App.ViewModels.MainViewModel.Contacts.MyContact.Devices.ToDictionary(contactDevice => contactDevice.Id, contactDevice => contactDevice.Key);
				if (dictionary.All(x => x.Key != App.SessionData.DeviceId))
				{
					dictionary.Add(App.SessionData.DeviceId, App.Storage.Keys.LocalKeys.Public);
				}
				foreach (var messageMemberModel in file.Members)
				{
					var contactModel = App.Storage.Contacts.FirstOrDefault(x => x.Id == messageMemberModel.Id);
					if (contactModel != null)
					{
						foreach (var deviceModel in contactModel.Devices)
						{
							if (dictionary.All(x => x.Key != deviceModel.Id))
							{
								dictionary.Add(deviceModel.Id, deviceModel.Key);
							}
						}
					}
				}

				// The header is decrypted with the local private key to get the session key, and
				// Encrypt produces new headers for every device in the dictionary; when members
				// are unchanged, headers stays null.
				var data = new CryptedData(response.Response.Header, null);
				Crypto.Dencrypt<byte[]>(data, App.Storage.Keys.LocalKeys.Private);
				headers = Crypto.Encrypt(file, data.SessionKey, dictionary).Headers;
			}

			// The local model is updated before the server call, so a failed update leaves the
			// in-memory model changed but not saved to disk.
			fileModel.Members = file.Members.Select(x => new MessageMemberModel {
				Id = x.Id,
				IsReadonly = x.IsReadOnly,
				Login = x.Login
			}).ToArray();
			
			file.State = FileViewModel.VisualState.Normal;
			var result = await App.Service.UpdateMessage(App.SessionData.Email, App.SessionData.Password, file.Id, headers, null, file.FileAlias);
			if (result.Error != null)
				return;

			await App.Storage.Files.Save();
			// For example, a file with one member that is listed in Public moves to Private, and a
			// file with two or more members in Private moves to Public.
			if (file.Members.Count == 1 && Public.Any(x => x.Id == file.Id))
			{
				Public.Remove(file);
				Private.Add(file);
			}
			if (file.Members.Count > 1 && Private.Any(x => x.Id == file.Id))
			{
				Private.Remove(file);
				Public.Add(file);
			}
		}

		public async Task Init()
		{
			IsBusy = true;
			// DateTime.MinValue means there was never a sync, so it becomes null and everything is
			// fetched; an empty local store also forces a full fetch.
			var lastUpdate = Settings.Default.LastFilesUpdate != DateTime.MinValue ? Settings.Default.LastFilesUpdate : new DateTime?();
			await App.Storage.Files.Load();
			if (!App.Storage.Files.Any())
				lastUpdate = null;
			_files = await LoadFiles(lastUpdate);
			Private = new ObservableCollection<FileViewModel>();
			Public = new ObservableCollection<FileViewModel>();
			foreach (var p in _files)
			{
				if (p.Members.All(x => x.Id == App.SessionData.UserId))
				{
					Private.Add(p);
				}
				else
				{
					Public.Add(p);
				}
			}

			IsBusy = false;
		}

		private static async Task<List<FileViewModel>> LoadFiles(DateTime? lastUpdate)
		{
			return await Task<List<FileViewModel>>.Factory.StartNew(() =>
			{
				// The time is taken before the request, so changes made on the server during the
				// call fall inside the next sync window.
				var now = DateTime.Now;
				var serverResponse = App.Service.GetMessagesWithMembers(App.SessionData.Email, App.SessionData.Password, App.SessionData.DeviceId, MessageType.File, lastUpdate);
				// New files are added and existing ones get their alias and members replaced; the
				// sync time advances only when the service returned at least one file.
				if (serverResponse.Error == null && serverResponse.Response.Length > 0)
				{
					foreach (var newFile in serverResponse.Response)
					{
						var currentFile = App.Storage.Files.FirstOrDefault(x => x.Id == newFile.Id);
						if (currentFile == null)
						{
							currentFile = new FileModel
							{
								Id = newFile.Id,
								Alias = newFile.MessageAlias,
								CreatedBy = newFile.OwnerName,
								TimeStamp = newFile.TimeStamp,
								Owner = newFile.OwnerId,
								Members = newFile.Members.Select(x => new MessageMemberModel
								{
									Id = x.Id,
									Login = x.Login,
									IsReadonly = x.IsReadonly
								}).ToArray()
							};
							App.Storage.Files.Add(currentFile);
						}
						else
						{
							currentFile.Alias = newFile.MessageAlias;
							currentFile.Members = newFile.Members.Select(x => new MessageMemberModel
							{
								Id = x.Id,
								Login = x.Login,
								IsReadonly = x.IsReadonly
							}).ToArray();
						}
					}
					App.Storage.Files.Save();
					Settings.Default.LastFilesUpdate = now;
					Settings.Default.Save();
				}

				if (!App.Storage.Files.Any())
					return new List<FileViewModel>();

				// View models are built from the whole local store, not just the fetched changes,
				// and IsOwner is true when the stored owner is the current user.
				return App.Storage.Files.Select(x => new FileViewModel(x.Id, x.Alias, x.CreatedBy, x.TimeStamp, x.Owner == App.SessionData.UserId, x.Members)).ToList();
			});
		}

		private async void LoadHistory(FileViewModel file)
		{
			// History is fetched at most once per file and only by its owner; an empty response
			// leaves History null, so the next command tries again.
			if (file.History != null || !file.IsOwner)
				return;

			file.IsBusy = true;
			var serverResponse = await App.Service.GetMessageHistoryAsync(App.SessionData.Email, App.SessionData.Password, file.Id);
			if (serverResponse.Error == null && serverResponse.Response.Length > 0)
			{
				file.History = serverResponse.Response;
			}
			file.IsBusy = false;
		}

		public RelayCommand<FileViewModel> ShowFileAliasCommand { get; private set; }
		public RelayCommand<FileViewModel> ShowMembersCommand { get; private set; }
		public RelayCommand<FileViewModel> ShowHistoryCommand { get; private set; }
		public RelayCommand<FileViewModel> SaveFileCommand { get; private set; }
	}
}
