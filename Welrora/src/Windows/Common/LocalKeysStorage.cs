/*
 * Holds the server public key, read once from an application resource at construction, and the
 * local key pair, which is stored in the keys file through the base Serialize and Deserialize
 * calls keyed by the session login and entropy. Load reads the stored pair and creates and saves
 * one when none comes back. Update always generates and saves a new pair. Both do this on a worker
 * task and set LocalKeys only when it completes.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Welrora.Core;
using Welrora.Windows.Models;

namespace Welrora.Windows.Common
{
	public class LocalKeysStorage : BaseStorage
	{
		public byte[] ServerPublicKey { get; private set; }

		public KeyPair LocalKeys { get; private set; }

		public LocalKeysStorage()
		{
			var streamResource = Application.GetResourceStream(new Uri(Constants.Path.ServerPublicKeyPath, UriKind.Relative));
			// When no resource stream is returned, ServerPublicKey stays null.
			if (streamResource != null)
			{
				using (Stream fileStream = streamResource.Stream)
				{
					var serverPublicKey = new byte[fileStream.Length];
					fileStream.Read(serverPublicKey, offset: 0, count: (int)fileStream.Length);
					ServerPublicKey = serverPublicKey;
				}
			}
		}

		/// <summary>
		/// Serializes LocalKeys as it currently is, which is null until Load or Update has
		/// finished.
		/// </summary>
		public override Task Save()
		{
			return Task.Factory.StartNew(() =>
			{
				Serialize(LocalKeys, App.SessionData.Login, App.SessionData.Entropy, Constants.Path.KeysFilePath);
			});
		}

		public override async Task Load()
		{
			var task = Task<KeyPair>.Factory.StartNew(this.GetOrCreateKeysPair);
			LocalKeys = await task;
		}

		private KeyPair GetOrCreateKeysPair()
		{
			KeyPair keyPair = Deserialize<KeyPair>(Constants.Path.KeysFilePath, App.SessionData.Login, App.SessionData.Entropy, null);
			// A null result counts as no stored pair, so a new one is generated and written before
			// returning.
			if (keyPair == null)
			{
				keyPair = Crypto.GenerateKeyPair();
				Serialize(keyPair, App.SessionData.Login, App.SessionData.Entropy, Constants.Path.KeysFilePath);
			}
			return keyPair;
		}

		public async Task Update()
		{
			var task = Task<KeyPair>.Factory.StartNew(this.ResetKeyPair);
			LocalKeys = await task;
		}

		private KeyPair ResetKeyPair()
		{
			KeyPair keyPair = Crypto.GenerateKeyPair();
			Serialize(keyPair, App.SessionData.Login, App.SessionData.Entropy, Constants.Path.KeysFilePath);
			return keyPair;
		}
	}
}
