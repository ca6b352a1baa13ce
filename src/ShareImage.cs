/*
 * Shares an existing photo file as a PNG with a fixed title, and a missing file shares nothing.
 */
using System.IO;
using UnityEngine;

public static class ShareImage
{
	public static void Share(string pathToPhotoFile)
	{
		if (File.Exists(pathToPhotoFile))
		{
			new NativeShare()
			    .SetTitle("Realm Royale Chicken Chase at JALRODEX 2018!")
				.AddFile(pathToPhotoFile, "image/png")
				.Share();
		}
	}
}
