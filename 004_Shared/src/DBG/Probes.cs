/*
 * Groups three debug helpers. Trace returns an empty string. ImgPrinter handles textures in editor
 * builds only, choosing a path by the runtime texture type. Reflection names the method that
 * called it.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;

/**
 * \defgroup debug
 * \ingroup base
 * @{
 */
namespace DBG {
	public sealed class StaticResourceTracer {
		
		public StaticResourceTracer() {}
		
		
		public static string Trace(Type findType, bool bOnlyTopLevel) {
			return "";			
		}
	}
	
		
	public class ImgPrinter {
		public ImgPrinter() 
		{                        
		}

		/// <summary>
		/// Without UNITY_EDITOR, calls to Print are removed along with their argument evaluation.
		/// </summary>
		[Conditional("UNITY_EDITOR")]
		public static void Print(Texture tex, string sPngName) 
		{                        
			Diagnostics.Assert (tex != null);

			var tex2d = tex as Texture2D;
			var rentex = tex as RenderTexture;
			if (tex2d != null) {
			} else if (rentex != null) {
				// rentex is statically a RenderTexture, so this resolves to the RenderTexture
				// overload rather than recursing.
				Print(rentex, sPngName);			
			}
		}

		[Conditional("UNITY_EDITOR")]
		static void Print(Texture2D tex, string sPngName) {
			var png = tex.EncodeToPNG ();
			// File.Create overwrites any existing file. ".png" is appended to the name, so "shot"
			// becomes "shot.png".
			System.IO.FileStream fs = System.IO.File.Create (sPngName + ".png");
			fs.Write (png, 0, (int)png.Length);
			fs.Close ();
		}

		[Conditional("UNITY_EDITOR")]
		static void Print(RenderTexture tex, string sPngName) {
			// The active color and depth buffers are saved here so they can be restored at the
			// end; otherwise later rendering would keep targeting tex.
			var oldRT = Graphics.activeColorBuffer;
			var oldDepthRT = Graphics.activeDepthBuffer;
			Graphics.SetRenderTarget (tex);
			int texWidth = tex.width;
			int texHeight = tex.height;
			Texture2D t2d = new Texture2D (texWidth, texHeight, TextureFormat.ARGB32, false);
			// ReadPixels copies from the active render target, which is why SetRenderTarget must
			// run before it.
			t2d.ReadPixels (new Rect (0, 0, texWidth, texHeight), 0, 0);
			UnityEngine.Object.Destroy (t2d);
			Graphics.SetRenderTarget (oldRT, oldDepthRT);			
		}
	}
	
	public static class Reflection {
		/// <summary>
		/// NoInlining keeps this method in its own stack frame, so StackFrame(1) is the caller.
		/// Called from Foo.Bar, it returns "Foo.Bar".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CurrentMethodName() {
			var stack = new StackFrame(1);
			var stackMethod = stack.GetMethod();
			return stackMethod.DeclaringType.Name + "." + stackMethod.Name;
		}
	}
}
/** @}*/
