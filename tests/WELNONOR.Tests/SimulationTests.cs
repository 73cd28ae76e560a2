/*
 * Checks scene loading and the particle ray tracer in the shipped fibre scene. Launch resets the
 * engine and places particle 0 by hand at speed 1000 in a medium of index n. Frames steps
 * ParticleEngine.updateParticles with a fixed 0.05 s frame time written into PtTimer's private
 * field, so paths do not depend on the clock. Along, AtAngle and Radial work relative to one face
 * of the twelve-sided fibre. This lets the tests aim at that face at a chosen angle and read
 * reflection or refraction back as the sign and size of the radial part.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Calriren;
using DalneTia;
using RenviRio;
using WELNONOR;
using Xunit;

public class SimulationTests
{
	// The shipped fibre: core radius 60, cladding 100, twelve sides; a face's centre lies at 15
	// degrees, where its outward normal is (0, sin 15, cos 15) in the ray tracer's space.
	static readonly Vertex3f faceNormal = new Vertex3f(0, (float)Math.Sin(Math.PI / 12), (float)Math.Cos(Math.PI / 12));

	static Vertex3f Along(float x, float radial)
	{
		// x runs along the fibre, and radial is the distance along the face normal.
		return new Vertex3f(x, radial * faceNormal.y, radial * faceNormal.z);
	}

	/// <summary>
	/// A direction at angle degrees from the face normal, inwards or outwards, going up the fibre.
	/// </summary>
	static Vertex3f AtAngle(double degrees, int outwards)
	{
		double a = degrees * Math.PI / 180;
		// The angle is measured from the face normal: sin goes to x and cos to the normal.
		// outwards 1 heads towards the face and -1 away from it.
		return new Vertex3f((float)Math.Sin(a), outwards * (float)Math.Cos(a) * faceNormal.y, outwards * (float)Math.Cos(a) * faceNormal.z);
	}

	static Particle Launch(Vertex3f position, Vertex3f direction, float n)
	{
		// Resetting clears every other particle, so only particle 0 moves.
		ParticleEngine.reset();
		Particle p = ParticleEngine.getParticle(0);
		p.Position.init(position);
		p.Direction.init(direction);
		p.setSpeed(1000, n);
		p.Age = 0;
		p.IsUsed = true;
		p.IsDone = false;
		return p;
	}

	/// <summary>
	/// Steps the particles by frames of 0.05 s.
	/// </summary>
	static void Frames(int count)
	{
		FieldInfo frameTime = typeof(PtTimer).GetField("fFrameTime", BindingFlags.NonPublic | BindingFlags.Static);
		for (int i = 0; i < count; i++)
		{
			// Set before every step, so each step advances exactly 0.05 s.
			frameTime.SetValue(null, 0.05);
			ParticleEngine.updateParticles();
		}
	}

	static float Radial(Vertex3f v)
	{
		// The dot product with the face normal is positive while a direction heads outwards.
		return v.y * faceNormal.y + v.z * faceNormal.z;
	}

	/// <summary>
	/// Steps until the particle's medium changes, and returns its angle to the face normal then.
	/// </summary>
	static double AngleAfterRefraction(Particle p)
	{
		float n = p.getCurrentN();
		// Steps up to 20 frames until the index changes. The direction is a unit vector, so acos
		// of its radial part gives the angle to the normal.
		for (int i = 0; i < 20 && p.getCurrentN() == n; i++)
			Frames(1);
		Assert.NotEqual(n, p.getCurrentN());
		return Math.Acos(Math.Abs(Radial(p.Direction))) * 180 / Math.PI;
	}

	[Fact]
	public void ShippedSceneLoadsAtStartAndFromTheSceneMenu()
	{
		Gui.Run(form =>
		{
			Assert.True(Scene.IsLoaded);
			Assert.Equal("POFS [fibre.ase]", form.Text);
			// The core is 1.49 and the cladding 1.46. The receiver is two triangles at the
			// configured x.
			Assert.Equal(new float[] { 1.49f, 1.46f }, Scene.model.meshs.Select(m => m.refractiveIndex));
			Assert.Equal(96, Scene.TriCount);
			Assert.Contains("Triangles: 96", Gui.Field<Label>(form.formSettings, "labelSceneInfo").Text);
			PtRtTriangle_LWL[] receiver = Scene.receiver.meshs[0].triangles;
			Assert.Equal(2, receiver.Length);
			Assert.All(receiver, t => Assert.Equal(Config.receiverPosX, t.fV1.x));

			ToolStripMenuItem item = Gui.Menu(form, "Scene", "fibre.ase");
			Assert.True(item.Checked);
			PtRtModel_LWL loaded = Scene.model;
			// A particle launched before the reload must be gone after it.
			Launch(new Vertex3f(100, 0, 0), new Vertex3f(1, 0, 0), 1.49f);
			item.PerformClick();
			Assert.NotSame(loaded, Scene.model);
			Assert.True(Scene.IsLoaded);
			Assert.False(ParticleEngine.getParticle(0).IsUsed);
		});
	}

	/// <summary>
	/// Writes the shipped scene with one text replaced to a file of its own.
	/// </summary>
	static string SceneFile(string find, string replace)
	{
		// The Contains check stops the test early if the scene file no longer holds the text to
		// replace.
		string text = File.ReadAllText(Path.Combine(Application.StartupPath, "data", "fibre.ase"));
		Assert.Contains(find, text);
		string file = Path.Combine(Path.GetTempPath(), "welnonor-" + Guid.NewGuid().ToString("N") + ".ase");
		File.WriteAllText(file, text.Replace(find, replace));
		return file;
	}

	[Fact]
	public void SceneFilesOutsideTheMeshLayoutAreRefusedOrGetTheDefaultMaterial()
	{
		Gui.Run(form =>
		{
			// Two meshes with id 0 leave slot 1 empty: the load fails and the last scene stays.
			PtRtModel_LWL loaded = Scene.model;
			// The error box is closed so that loadScene can return.
			Gui.CloseMessageBox();
			Assert.False(Scene.loadScene(SceneFile("cladding_1_", "cladding_0_")));
			Assert.Same(loaded, Scene.model);
			Assert.True(Scene.IsLoaded);

			// UV faces that do not match the faces leave no draw data.
			LansaTor.PtAseLoader3_LWL loader = new LansaTor.PtAseLoader3_LWL();
			string uvs = "\t\t*MESH_NUMTVERTEX 1\n\t\t*MESH_TVERTLIST {\n\t\t\t*MESH_TVERT 0\t0.0\t0.0\t0.0\n\t\t}\n"
				+ "\t\t*MESH_NUMTVFACES 1\n\t\t*MESH_TFACELIST {\n\t\t\t*MESH_TFACE 0\t0\t0\t0\n\t\t}\n\t}\n\t*PROP_MOTIONBLUR";
			Gui.CloseMessageBox();
			Assert.False(loader.loadFromFile(SceneFile("\t}\n\t*PROP_MOTIONBLUR", uvs), true, true, true, false, 1.0f));

			// An object with only a wireframe colour gets the white default appended for it.
			loader = new LansaTor.PtAseLoader3_LWL();
			Gui.CloseMessageBox();
			Assert.True(loader.loadFromFile(SceneFile("*MATERIAL_REF 1", "*WIREFRAME_COLOR 0.5 0.5 0.5"), true, true, true, false, 1.0f));
			// The object's mesh refers to material 2, a white one appended after the two in the
			// file.
			Assert.Equal(2, loader.fGlMeshs.Cast<LansaTor.PtMesh_LWL>().Last().Matref);
			Assert.Equal(new Vertex3f(1, 1, 1), ((PtMaterial)loader.fMatList[2]).Diffuse);
		});
	}

	[Fact]
	public void EmittedParticlesTravelInsideTheFibreAtTheirMediumsSpeed()
	{
		Gui.Run(form =>
		{
			// After forcing an emission and rendering 40 frames, every used particle must be past
			// the emitter, within radius 100, in the core or cladding, and moving at the emitter
			// speed divided by its index.
			ParticleEngine.forceEmitt();
			for (int i = 0; i < 40; i++)
			{
				Gui.Frame(form);
				Thread.Sleep(20);
			}
			Assert.InRange(ParticleEngine.CurrentParticles, 1, ParticleEngine.MaxParticles);
			for (int i = 0; i < ParticleEngine.MaxParticles; i++)
			{
				Particle p = ParticleEngine.getParticle(i);
				if (!p.IsUsed)
					continue;
				Assert.True(p.Position.x > Config.emitterPosX);
				Assert.InRange(Math.Sqrt(p.Position.y * p.Position.y + p.Position.z * p.Position.z), 0, 100);
				Assert.Equal(Config.emitterParticleSpeed / p.getCurrentN(), p.getCurrentSpeed());
				Assert.Contains(p.getCurrentN(), new float[] { 1.49f, 1.46f });
			}
		});
	}

	[Fact]
	public void TriangleTellsFrontAndBackHitsFromMisses()
	{
		PtRtTriangle_LWL t = new PtRtTriangle_LWL();
		// In the plane x = 10, its normal along +x.
		t.initData(new Vertex3f(10, 0, 0), new Vertex3f(10, 0, 10), new Vertex3f(10, 10, 0), new Vertex2f(0, 0), new Vertex2f(1, 0), new Vertex2f(0, 1), false);
		PtRay ray = new PtRay(new Vertex3f(0, 2, 2), new Vertex3f(1, 0, 0));
		float distance = 100;
		// From x 0 along +x, the ray hits the front face at distance 10.
		Assert.Equal(IntersectionType.IT_INPRIM, t.intersect(ref ray, ref distance));
		Assert.Equal(10, distance, 4);
		// With distance now 10, the same hit is no longer closer, so it counts as a miss.
		Assert.Equal(IntersectionType.IT_MISS, t.intersect(ref ray, ref distance));

		ray = new PtRay(new Vertex3f(20, 2, 2), new Vertex3f(-1, 0, 0));
		distance = 100;
		// Coming from the other side, the ray hits the back face.
		Assert.Equal(IntersectionType.IT_OUT, t.intersect(ref ray, ref distance));

		distance = 100;
		ray = new PtRay(new Vertex3f(20, 2, 2), new Vertex3f(1, 0, 0));
		// The plane lies behind this ray, (8, 8) lies outside the triangle, and the last ray runs
		// parallel to the plane. All three miss and leave distance at 100.
		Assert.Equal(IntersectionType.IT_MISS, t.intersect(ref ray, ref distance));
		ray = new PtRay(new Vertex3f(0, 8, 8), new Vertex3f(1, 0, 0));
		Assert.Equal(IntersectionType.IT_MISS, t.intersect(ref ray, ref distance));
		ray = new PtRay(new Vertex3f(0, 2, 2), new Vertex3f(0, 1, 0));
		Assert.Equal(IntersectionType.IT_MISS, t.intersect(ref ray, ref distance));
		Assert.Equal(100, distance);
	}

	[Fact]
	public void CoreReflectsBeyondTheCriticalAngleAndRefractsBelowIt()
	{
		Gui.Run(form =>
		{
			// Each check runs with the accelerated mesh search and with the plain one.
			foreach (bool meshOpt in new bool[] { true, false })
			{
				Config.useMeshOpt = meshOpt;
				// 85 degrees is beyond the critical angle asin(1.46 / 1.49) of about 78.5 degrees,
				// so the ray reflects. The radial part flips, x is kept, and the ray stays inside
				// the core's flat at 60 cos 15 = about 58.
				Particle p = Launch(Along(100, 40), AtAngle(85, 1), 1.49f);
				for (int i = 0; i < 20 && Radial(p.Direction) > 0; i++)
					Frames(1);
				Assert.Equal(AtAngle(85, 1).x, p.Direction.x, 4);
				Assert.Equal(-Radial(AtAngle(85, 1)), Radial(p.Direction), 4);
				Assert.InRange(Radial(p.Position), 0, 58);
				Assert.Equal(1000 / 1.49f, p.getCurrentSpeed());

				// At 70 degrees the ray passes into the cladding. It bends away from the normal
				// and slows to 1000 / 1.46.
				p = Launch(Along(100, 40), AtAngle(70, 1), 1.49f);
				Assert.True(AngleAfterRefraction(p) > 70);
				Assert.True(Radial(p.Direction) > 0);
				Assert.InRange(Radial(p.Position), 58, 100);
				Assert.Equal(1000 / 1.46f, p.getCurrentSpeed());
			}
		});
	}

	[Fact]
	public void RefractionIntoALessDenseMediumBendsAlikeFromEitherSide()
	{
		Gui.Run(form =>
		{
			Config.useMeshOpt = false;
			// Leaving the core (1.49) for the cladding (1.46) ...
			double leaving = AngleAfterRefraction(Launch(Along(100, 40), AtAngle(60, 1), 1.49f));
			// ... and entering the cladding from outside with the core's index.
			Config.defNAir = 1.49f;
			// Starting at radial 120 and heading inwards, with the outside set to 1.49, it meets
			// the same pair of indices, so Snell's law must give the same angle.
			double entering = AngleAfterRefraction(Launch(Along(100, 120), AtAngle(60, -1), 1.49f));
			Assert.True(leaving > 60);
			Assert.Equal(leaving, entering, 3);
		});
	}

	[Fact]
	public void BothMeshSearchesGiveTheSamePath()
	{
		Gui.Run(form =>
		{
			Vertex3f[][] paths = new Vertex3f[2][];
			foreach (bool meshOpt in new bool[] { true, false })
			{
				Config.useMeshOpt = meshOpt;
				Particle p = Launch(Along(100, 10), AtAngle(72, 1), 1.49f);
				// Records 60 positions, one per frame, for each mode.
				paths[meshOpt ? 0 : 1] = Enumerable.Range(0, 60).Select(i => { Frames(1); return p.Position; }).ToArray();
			}
			Assert.Equal(paths[0], paths[1]);
		});
	}

	[Fact]
	public void ParticlesEndAtTheReceiverOrWithTheirLifetime()
	{
		try
		{
			Gui.Run(form =>
			{
				Config.receiverPosX = 300;
				Scene.buildReceiver();
				// At 1000 / 1.49 = about 671 per second, each frame moves about 33.6. After 3
				// frames the particle is near x 200 and still running. Within the next 10 it
				// reaches the receiver at 300 and must stop short of it.
				Particle p = Launch(new Vertex3f(100, 0, 0), new Vertex3f(1, 0, 0), 1.49f);
				Frames(3);
				Assert.Equal(1, ParticleEngine.CurrentParticles);
				Frames(10);
				Assert.True(p.IsDone);
				Assert.True(p.Position.x < 300);
				Assert.Equal(0, ParticleEngine.CurrentParticles);

				p = Launch(new Vertex3f(100, 0, 0), new Vertex3f(1, 0, 0), 1.49f);
				Emitter emitter = null;
				ParticleEngine.getEmitter(ref emitter);
				// One 0.05 s frame leaves 0.01 s of life, and the second frame ends it.
				p.Age = emitter.ParticleLifeTime - 0.06f;
				Frames(1);
				Assert.True(p.IsUsed);
				Frames(1);
				Assert.False(p.IsUsed);
			});
		}
		finally
		{
			// Rebuilds the receiver once more whether or not the test passed.
			Scene.buildReceiver();
		}
	}

	[Fact]
	public void FollowModeKeepsTheCameraOnAParticle()
	{
		Gui.Run(form =>
		{
			// Pausing keeps the particle at x 2000. The count is set to 1 so that following finds
			// it, and render moves the camera onto it.
			Gui.Menu(form, "Simulation", "Pause").PerformClick();
			Launch(new Vertex3f(2000, 0, 0), new Vertex3f(1, 0, 0), 1.49f);
			ParticleEngine.CurrentParticles = 1;
			Gui.Call(form, "OnKeyDown", new KeyEventArgs(Keys.F4));
			form.render();
			Assert.Equal(2000, PtCamera.getPosX());
		});
	}
}
