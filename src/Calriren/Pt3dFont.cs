using Tao.OpenGl;

namespace Calriren
{
	/// <summary>
	/// Klasse zur Konstruktion von 3d Text
	/// </summary>
	public class Pt3dFont
	{
		/// <summary>
		/// Font DisplayListen
		/// </summary>
		private int fFontbaseDL;
		/// <summary>
		/// Texturmap für die Schrift
		/// </summary>
		private PtTexture2d fTexture;

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public Pt3dFont()
		{
		}

		/// <summary>
		/// Intialisiert den Schriftsatz
		/// </summary>
		/// <param name="texturePath">Texturverzeichnis</param>
		/// <returns>Init OK</returns>
		public bool init(
			string texturePath)
		{
			// Schrifttextur laden
			fTexture = new PtTexture2d();
			// texturePath is prefixed directly, so it must end with a directory separator.
			if (!fTexture.loadFromFile(texturePath + "font.bmp",
				Gl.GL_CLAMP_TO_EDGE,
				Gl.GL_CLAMP_TO_EDGE,
				Gl.GL_LINEAR,
				Gl.GL_LINEAR,
				true))
			{
				System.Windows.Forms.MessageBox.Show("Could not load font texture");
				return false;
			}
			// OpenGl DisplayListen für die Schrift konstruieren
			buildFont();
			return true;
		}

		/// <summary>
		/// OpenGL DisplayListen löschen
		/// </summary>
		public void free()
		{
			// DisplayListen löschen
			killFont();
		}

		/// <summary>
		/// OpenGL DisplayListen aller Schriftzeichen erstellen
		/// </summary>
		private void buildFont()
		{
			// DisplayListe anfordern
			fFontbaseDL = Gl.glGenLists(256);
			// OpenGL Texture enablen
			Gl.glEnable(Gl.GL_TEXTURE_2D);
			fTexture.bind();
			// Für jedes Zeichen...
			for (int i = 0; i < 256; i++)
			{
				// ...berechnen wo sich das Zeichen in der Textur befindet...
				float cx = i % 16 / 16.0f;
				// The row is counted from the top, while texture t runs upward, hence 1 - cy. For
				// i = 65, cx = 0.0625 and cy = 0.25 + 0.002.
				float cy = i / 16 / 16.0f + 0.002f;
				// ... DisplayListe neu anlegen
				Gl.glNewList(fFontbaseDL + i, Gl.GL_COMPILE);
				// 16x16 Quad mit 16x16 passender Textur (Lettersize 16)
				Gl.glBegin(Gl.GL_QUADS);
				Gl.glTexCoord2f(cx, 1 - cy - 0.0625f);
				Gl.glVertex2i(0, 0);
				Gl.glTexCoord2f(cx + 0.0625f, 1 - cy - 0.0625f);
				Gl.glVertex2i(16, 0);
				Gl.glTexCoord2f(cx + 0.0625f, 1 - cy);
				Gl.glVertex2i(16, 16);
				Gl.glTexCoord2f(cx, 1 - cy);
				Gl.glVertex2i(0, 16);
				Gl.glEnd();
				// Each list moves the pen 10 units after drawing its 16-unit quad, so the glyphs
				// advance and overlap.
				Gl.glTranslated(10, 0, 0);
				Gl.glEndList();
			}
			Gl.glDisable(Gl.GL_TEXTURE_2D);
		}

		/// <summary>
		/// Löscht die Schriftzeichen aus dem Speicher
		/// </summary>
		private void killFont()
		{
			// This deletes the same 256 consecutive lists created in buildFont, and needs the same
			// context.
			Gl.glDeleteLists(fFontbaseDL, 256);
		}

		/// <summary>
		/// Schreibt Schrift in die 3D-Szene
		/// </summary>
		/// <param name="px">3D x-Postion</param>
		/// <param name="py">3D y-Position</param>
		/// <param name="pz">3D z-Postion</param>
		/// <param name="size">Dicke Schrift [0.1f..*]</param>
		/// <param name="text">Text</param>
		/// <param name="charset">Schriftsatz</param>
		/// <param name="center">Zentrieren</param>
		/// <param name="billboard">Billbord an/aus</param>
		public void glPrint3D(float px, float py, float pz,
		float size,
		string text,
		int charset,
		bool center,
		bool billboard)
		{
			// CharSet should be 0 or 1
			if (charset > 1)
			{
				charset = 1;
			}
			// Matrix Array
			float[] mView = new float[16];
			// Schrift Blendenfarbe
			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE);
			// OpenGL Enables
			Gl.glEnable(Gl.GL_BLEND);
			Gl.glEnable(Gl.GL_TEXTURE_2D);
			// Font-Texture binden
			fTexture.bind();
			// OpenGL: Matrizenstack wird gepusht und sie ...
			// ...wird auf die lokale String-Position translated
			Gl.glPushMatrix();
			Gl.glTranslated(px, py, pz);
			if (billboard)
			{
				// Matrix importieren
				Gl.glGetFloatv(Gl.GL_MODELVIEW_MATRIX, mView);
				// Matrix Identity-Matrix mit eigenschaften der ModelView Matrix setzen
				for (int i = 0; i < 3; i++)
				{
					for (int j = 0; j < 3; j++)
					{
						if (i == j)
						{
							mView[i * 4 + j] = 1;
						}
						else
						{
							mView[i * 4 + j] = 0;
						}
					}
				}
				// Matrizenstack wird geladen
				Gl.glLoadMatrixf(mView);
			}
			// Falls Zentrieren
			if (center)
			{
				// Einrücken
				// 10 ist der konstant in die DisplayListen gepackte Abstand
				Gl.glTranslated(-size * 10 * (text.Length / 2.0f), 0, 0);
			}
			// DisplayList Base wird gewählt, hier wird die Zeichenzahl des Zeichensatzes subtrahiert
			Gl.glListBase(fFontbaseDL - 32 + (128 * charset));
			// Z-Zeiger wird angelegt
			byte[] cText = new byte[text.Length];
			// String Zeichen für Zeichen umgewandelt
			for (int i = 0; i < text.Length; i++)
			{
				// The cast keeps only the low byte, so characters above 255 select unrelated
				// glyphs.
				cText[i] = (byte)text[i];
			}
			// Skallierung
			Gl.glScalef(size, size, size);
			// Uebergebene Zeichenliste wird ausgegeben
			Gl.glCallLists(text.Length, Gl.GL_UNSIGNED_BYTE, cText);
			// DisplayListen werden deaktiviert
			Gl.glListBase(0);
			// OpenGL: Matrizenstack wird gepopt
			Gl.glPopMatrix();
			// OpenGL: State wird zurückgesetzt
			Gl.glDisable(Gl.GL_TEXTURE_2D);
			Gl.glDisable(Gl.GL_BLEND);
		}

		/// <summary>
		/// Schreibt Schrift für Bildschirmausgaben
		/// </summary>
		/// <param name="px">x-Postion</param>
		/// <param name="py">y-Position</param>
		/// <param name="size">Dicke Schrift [0.1f..*]</param>
		/// <param name="text">Text</param>
		/// <param name="charset">Schriftsatz</param>
		public void glPrint(int px, int py,
		float size,
		string text,
		int charset,
		int screenWidth,
		int screenHeight)
		{
			// CharSet should be 0 or 1
			if (charset > 1)
			{
				charset = 1;
			}
			// Schrift Blendenfarbe
			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE);
			// OpenGL Enables
			Gl.glEnable(Gl.GL_BLEND);
			Gl.glEnable(Gl.GL_TEXTURE_2D);
			// Font-Texture binden
			fTexture.bind();
			// OpenGL: Depthtest wird deaktiviert
			Gl.glDisable(Gl.GL_DEPTH_TEST);
			// OpenGl: Projektion wird als Ortogonale-Parellelprojektion gewählt
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			// OpenGL: Matrizenstack wird gepusht
			Gl.glPushMatrix();
			Gl.glLoadIdentity();
			// This sets up one unit per pixel with the origin at the bottom-left, so py counts
			// upward from the bottom edge.
			Gl.glOrtho(0, screenWidth, 0, screenHeight, -1, 1);
			// OpenGL: Matrizenstack: Modelview Mode wird gewählt
			// und gepusht
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glPushMatrix();
			Gl.glLoadIdentity();
			// Postion wird verschoben
			Gl.glTranslated(px, py, 0.5f);
			// DisplayList Base ( - 32) bedeutet Whitespacecheck
			Gl.glListBase(fFontbaseDL - 32 + (128 * charset));
			byte[] cText = new byte[text.Length];
			for (int i = 0; i < text.Length; i++)
			{
				cText[i] = (byte)text[i];
			}
			// Skallierung
			Gl.glScalef(size, size, size);
			// Zeichenliste wird gerendert
			Gl.glCallLists(text.Length, Gl.GL_UNSIGNED_BYTE, cText);
			Gl.glListBase(0);
			// OpenGL: Matrizenstack wird gepoppt
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glPopMatrix();
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glPopMatrix();
			// OpenGL: State wird zurückgesetzt
			Gl.glEnable(Gl.GL_DEPTH_TEST);
			Gl.glDisable(Gl.GL_TEXTURE_2D);
			Gl.glDisable(Gl.GL_BLEND);
		}
	}
}
