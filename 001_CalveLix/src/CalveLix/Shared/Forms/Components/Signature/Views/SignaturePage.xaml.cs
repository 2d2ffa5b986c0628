/*
 * Captures a handwritten signature. Save stays disabled until a stroke is finished, and Clear
 * disables it again. Saving writes the pad as a JPEG into the pictures folder under a timestamped
 * name, then passes that name to the static SaveAction.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalveLix.Shared.Forms.Components.Signature.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignaturePage : ContentPage
	{
		/// <summary>
		/// Static, so one callback is shared by every page instance; if it is null, saving still
		/// writes the file but nobody is told.
		/// </summary>
		public static Action<string> SaveAction { get; set; }

		public SignaturePage()
		{
			InitializeComponent();

			this.btn_save.Clicked += SaveClicked;
			this.btn_clr.Clicked += ClearClicked;
			this.sig_view.SignaturePadCanvas.StrokeCompleted += SignCompleted;

			btn_save.IsEnabled = false;
		}

		private void SignCompleted(object sender, EventArgs e)
		{
			btn_save.IsEnabled = true;
		}

		private void ClearClicked(object sender, EventArgs e)
		{
			sig_view.Clear();
			btn_save.IsEnabled = false;
		}

		private async void SaveClicked(object sender, EventArgs e)
		{
			using var img = await sig_view.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Jpeg, Color.Black, Color.White, true, true);
			// The name has one-second resolution, so two saves within the same second produce the
			// same file name.
			var fname = DateTime.Now.ToString("yyyyMMddHHmmss") + "_Sign.jpg";


			var memStream = new System.IO.MemoryStream();
			img.CopyTo(memStream);

			System.IO.File.WriteAllBytes(System.IO.Path.Combine(AppSettings.PicturesPath, fname), memStream.ToArray());

			// Only the bare file name is passed, not the full path.
			SaveAction?.Invoke(fname);


		}
	}
}
