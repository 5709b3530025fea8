/*
 * Supplies the platform-specific hooks for the Rewired input manager base class: platform
 * detection, an empty recompile check and the external tools object. Platform detection clears the
 * editor and webplayer settings and then settles on Windows, whatever the device reports.
 */
namespace Rewired {
	using UnityEngine;
	using Rewired.Alien;
	using Rewired.Platforms;
	using Rewired.Utils;
	using Rewired.Utils.Interfaces;
	using Rewired.Data;
	using System.ComponentModel;

	/// <summary>
	/// Main class that manages Rewired.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class InputManager : InputManager_Base {

		
		public InputManager() : base() {}

		#region Protected Methods

		protected override void DetectPlatform() {
			#pragma warning disable 0219
			editorPlatform = EditorPlatform.None;
			platform = Platform.Unknown;
			webplayerPlatform = WebplayerPlatform.None;
			isEditor = false;
			string devName = SystemInfo.deviceName ?? string.Empty;
			string devModel = SystemInfo.deviceModel ?? string.Empty;
			platform = Platform.Windows;
			return;
		}

		#endregion

		#region Private Methods

		private bool CheckDeviceName(string searchPattern, string deviceName, string deviceModel) {
			// The pattern is a regular expression matched without regard to case, and the method
			// returns true when either the device name or the device model matches it.
			return System.Text.RegularExpressions.Regex.IsMatch(deviceName, searchPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
				System.Text.RegularExpressions.Regex.IsMatch(deviceModel, searchPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}

		#endregion

        #region Protected Members

        protected override void CheckRecompile() {

        }

        /// <summary>
        /// Gets the External Tools
        /// </summary>
        protected override IExternalTools GetExternalTools() {
            // Each call creates a new instance.
            return new Rewired.Utils.ExternalTools();
        }

        #endregion
	}
}
