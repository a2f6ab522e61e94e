/*
 * Loads one resource file (a sound bank, streamed sound or archive) for an owner that calls Update
 * repeatedly. The constructor registers the item's size with the owner and picks a source: the
 * local build, startup files, the persistent cache or a remote URL. Every non-remote source
 * finishes within a single Update that only reports progress. The remote source downloads with WWW
 * and stores the bytes through ResourceFilesCache. It retries a failed attempt no sooner than
 * three seconds after the previous start.
 */
using AssetBundles.Load;
using AssetBundles.Runtime;
using WELRITEC.Operations;
using UnityEngine;
using Client.Utils;

namespace AssetBundles.Operations {
	internal class ResourceFileLoadOperation : AssetBundlesManagerOperation
	{
		protected ResourceFileType type;
		protected string bundleBallName;
		protected WWW remoteDownload;
		
		protected SourceType source = SourceType.Local;
		
		protected bool shouldStartDownload = true;
		/// <summary>
		/// Starts at -3 so the first remote attempt passes the three-second throttle at once: at
		/// realtimeSinceStartup 0.5 the gap is 3.5.
		/// </summary>
		protected float m_lastDownloadTryTime = -3f;
		
		public ResourceFileLoadOperation(IAssetBundlesOwner owner, string resourceName, string bundleBallName, ResourceFileType type) 
			: base(owner, resourceName)
		{
			this.type = type;
			this.bundleBallName = bundleBallName;

			// Add file size to the sizes to load
			Owner.AddItemSizeToLoad(resourceName, type);

			// Assigned through the property so that a Remote result also adds the size to the
			// download total. A Local result equals the field's initial value and adds nothing.
			Source = CalculateSource(forceRemote: false);
		}
		
		protected SourceType Source
		{
			get { return source; }
			set {
				if (source != value)
				{
					source = value;
					
					// Add file size to the sizes to download
					if (source == SourceType.Remote)
					{
						Owner.AddItemSizeToDownload(Name, type);
					}
				}
			}
		}
		
		public override int Priority { get { return (int)source; } }
		
		public override void Update() {
			switch (source) 
			{
			case SourceType.Remote:
				UpdateRemote();
				break;

			default:
				UpdateLocal();
				break;
			}
		}


		/// <summary>
		/// Asset bundles get their own subclass; any other type yields null.
		/// </summary>
		public static ResourceFileLoadOperation Create(IAssetBundlesOwner owner, string resourceName, string bundleBallName, ResourceFileType type) {
			switch (type)
			{
			case ResourceFileType.SoundBank:
			case ResourceFileType.StreamedSound:
			case ResourceFileType.Archive:
				return new ResourceFileLoadOperation(owner, resourceName, bundleBallName, type);

			case ResourceFileType.AssetBundle:
				return new BundleLoadOperation(owner, resourceName, bundleBallName);
			}

			return null;
		}
		
		protected virtual SourceType CalculateSource(bool forceRemote) {
			SourceType source;
			if (Owner.IsLocal) 
			{
				source = SourceType.Local;
			}
			else
			{
				string hash = Owner.AssetBundlesInfo.FilesInfo.GetFileHash(Name, type);

				// A startup copy is used only when forceRemote is false and its hash matches the
				// expected one. The cache is checked with the same hash, so a stale cached copy
				// falls through to Remote.
				if (!forceRemote && Owner.StartupResourceFilesInfo != null && Owner.StartupResourceFilesInfo.IsResourceFileAvailable(Name, type, hash))
				{
					source = SourceType.Startup;
				}
				else if (Client.ResourceFilesCache.Instance.IsResourceItemCached(Name, type, hash))
				{
					source = SourceType.Cached;
				}
				else
				{
					source = SourceType.Remote;
				}
			}
			
			return source;
		}
		
		protected virtual void UpdateLocal()
		{	
			ulong fileSize = 0;

			if (source == SourceType.Local || source == SourceType.Startup)
			{
				// remove (outdated) cached items
				Client.ResourceFilesCache.Instance.DeleteItem(Name, type);
			}
			
			if (Owner.AssetBundlesInfo != null && Owner.AssetBundlesInfo.FilesInfo != null)
			{
				fileSize = Owner.AssetBundlesInfo.FilesInfo.GetFileSize(Name, type);
			}

			// Start and finish are reported with a zero load size and full progress in the same
			// call. Nothing is read from disk here.
			Owner.ItemLoadStarted(Name, type, isDowload: false);
			Owner.ItemLoadFinished(bundleBallName, Name, type, remote: false, loadSize: 0);
			Owner.SetProgress(Name, source, 1.0f, fileSize, null);
			State = OperationState.Finished;
		}
		
		protected virtual void UpdateRemote()
		{
			// A new attempt needs both the reset flag and three seconds since the last start, not
			// since the failure. For example, a start at 8s that fails at 10s retries after 11s.
			if (shouldStartDownload && (Time.realtimeSinceStartup - m_lastDownloadTryTime > 3f))
			{
				string url = Owner.RemoteItemURL(Name, type);
				
				remoteDownload = new WWW(url);
				Owner.ItemLoadStarted(Name, type, isDowload: true);
				
				shouldStartDownload = false;
				m_lastDownloadTryTime = Time.realtimeSinceStartup;
			}
			
			if (remoteDownload != null)
			{
				float progress = remoteDownload.progress;
				ulong loadSize = 0;
				if (Owner.AssetBundlesInfo != null && Owner.AssetBundlesInfo.FilesInfo != null)
				{
					// Estimated from the expected file size, not from bytes received: a 1000-byte
					// file at progress 0.25 reports 250.
					loadSize = (ulong)((float)Owner.AssetBundlesInfo.FilesInfo.GetFileSize(Name, type) * progress);
				}
				
				if (remoteDownload.error != null)
				{
					Log.e("{0}: download of {1} failed from url {2}. Error: {3}", this, Name, remoteDownload.url, remoteDownload.error);
					
					Owner.SetProgress(Name, SourceType.Remote, progress, loadSize, AssetBundlesManager.DownloadErrorDescription(remoteDownload.error));
					Owner.ItemLoadFailed(Name, type, isDowload: true, progress: progress, loadSize: loadSize);
					
					remoteDownload.Dispose();
					remoteDownload = null;

					// State stays unfinished, so a later Update starts a new attempt under the
					// throttle.
					shouldStartDownload = true;
				}
				else if (remoteDownload.isDone)
				{
					byte[] data = remoteDownload.bytes;
					string hash = Owner.AssetBundlesInfo.FilesInfo.GetFileHash(Name, type);

					// False when the bytes do not match the hash or cannot be stored. In that case
					// the operation stays unfinished and the download is repeated.
					bool success = Client.ResourceFilesCache.Instance.AddItem(Name, type, hash, data);

					if (success)
					{
						Owner.SetProgress(Name, SourceType.Remote, progress, loadSize, null);
						Owner.ItemLoadFinished(bundleBallName, Name, type, remote: true, loadSize: loadSize);
						State = OperationState.Finished;
					}
					else
					{
						Owner.SetProgress(Name, SourceType.Remote, progress, loadSize, AssetBundlesManager.UnknownBundlesError);
						Owner.ItemLoadFailed(Name, type, isDowload: true, progress: progress, loadSize: loadSize);
					}

					remoteDownload.Dispose();
					remoteDownload = null;

					shouldStartDownload = true;
				}
				else
				{
					Owner.SetProgress(Name, SourceType.Remote, progress, loadSize, null);
				}
			}
		}

		public override string ToString()
		{
			return string.Format("{0}({1} - {2})", GetType(), Name, source);
		}
	}
}
