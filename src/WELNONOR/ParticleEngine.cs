/*
 * Simulates light as particles. Each particle starts at a sample point on a tilted emission plane,
 * moves in a straight line each frame, and is tested against scene triangles. Its direction bends
 * or reflects where it crosses a medium boundary. Particles are drawn as textured OpenGL quads
 * that always face the camera. initialize loads the texture, copies emitter settings from Config,
 * and builds the quad display list, the emitter pattern and the lookup table (LUT). initialize
 * does not create the particle array; initParticles does. Each frame, update calls addParticles
 * and then updateParticles, and render draws the result. A pulse measurement can record emitted
 * pulses and receiver hits, and it is drawn as two graphs once no particle is still moving.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;

using Calriren;
using Zenrelia;
using Tao.OpenGl;
using RenviRio;
using DalneTia;

namespace WELNONOR
{
	/// <summary>
	/// Summary description for ParticleEngine.
	/// </summary>
	public static class ParticleEngine
	{
//*********************************************** common params

		const float fMaxFrameTimeDif = 0.05f;

//*********************************************** object data 

		/// <summary>
		/// Emitter's particles.
		/// </summary>
		static Particle[] fParticles = null; 

		/// <summary>
		/// Display list id with particle's quad.
		/// </summary>
		static int fQuadDL = 0; 

		/// <summary>
		/// Particle's image path;
		/// </summary>
		static string fTexturePath; 

		/// <summary>
		/// Particle's image.
		/// </summary>
		static PtTexture2d fParticleTexture;

		/// <summary>
		/// Active particle count.
		/// </summary>
		public static int CurrentParticles = 0;

		/// <summary>
		/// Index of the array, that is usod for adding new particles.
		/// </summary>
		static int fArrayIndex = 0;

		/// <summary>
		/// Emitter.
		/// </summary>
		static Emitter fEmitter;

//*********************************************** acrive emitter params

		/// <summary>
		/// Emitter pulse time.
		/// </summary>
		static float fPTime = 0.0f;

		/// <summary>
		/// Frame time pulse.
		/// </summary>
		static float fCurrentEmitTime = 0.0f;

		/// <summary>
		/// Show if emitter is active.
		/// </summary>
		static bool fIsEmittTime = true;

		/// <summary>
		/// Flag for forcing particle cloud generation.
		/// </summary>
		static bool fForceEmitt = false;



//********************************************** pulse measure params

		static bool fMeasurePulse = false;

		/// <summary>
		/// Pulse counter for the measurement. It is stamped on each new particle and copied into
		/// receiver records. It rises by one for each emitted pulse while measuring, and reset sets
		/// it back to zero.
		/// </summary>
		static int fMeasurePulseNumber = 0;

		/// <summary>
		/// The largest summed intensity of one emitted pulse. Both graphs scale their height by it
		/// and draw nothing while it is zero.
		/// </summary>
		static float fMeasurePulseMaxIntensity = 0.0f;

		/// <summary>
		/// One EmitterPulseParams per emitted pulse, holding the pulse's summed intensity and a
		/// performance-counter timestamp.
		/// </summary>
		static ArrayList fMeasurePulseTransmitter = new ArrayList();

		/// <summary>
		/// One EmitterPulseParams per particle that reaches the receiver, holding its intensity,
		/// its pulse number and the hit timestamp.
		/// </summary>
		static ArrayList fMeasurePulseReceiver = new ArrayList();

//********************************************* emitter pattern params

		public static PtRtTexture_LWL emitterPattern = null;

//******************************************* picture box params

		static System.Windows.Forms.PictureBox fPbEmitter = null;

		/// <summary>
		/// drawReceiver draws into this box's Image, so the box must already hold an image when a
		/// measurement ends.
		/// </summary>
		static System.Windows.Forms.PictureBox fPbReceiver = null;

		/// <summary>
		/// Shows the time between the first and the last emitted pulse, in milliseconds.
		/// </summary>
		static System.Windows.Forms.Label fLabelEmitter = null;

		/// <summary>
		/// Shows the time between the first and the last receiver hit, in milliseconds.
		/// </summary>
		static System.Windows.Forms.Label fLabelReceiver = null;

		/// <summary>
		/// When true, the emitter idles for ParticlesEmitDelay after each burst and then starts
		/// another. When false, it stays idle until forceEmitt is called.
		/// </summary>
		static bool fAutoRepeatEmitt = false;

		/// <summary>
		/// Sized [SamplesX * pattern width, SamplesY * pattern height], so each sample cell holds
		/// its own copy of every pattern pixel. It stays null until buildPatternLUT runs with a
		/// loaded scene, and addParticles emits nothing while it is null.
		/// </summary>
		public static EmitterPatternLUT[,] emitterPatternLUT = null;

		/// <summary>
		/// One radius per scene mesh, filled by CalcMeshDistances and searched by checkCollision
		/// when the mesh optimization is on.
		/// </summary>
		static float[] _meshMinDistances = null;

//****************************** import functions

		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(
			out long lpPerformanceCount);

//*********************************************** functions 

		/// <summary>
		/// Initialize engine with common properties. This function
		/// is called only one time - when program is loaded.
		/// </summary>
		public static bool initialize(
			ref System.Windows.Forms.PictureBox pbEmitter, 
			ref System.Windows.Forms.PictureBox pbReceiver,
			ref System.Windows.Forms.Label labelEmitter, 
			ref System.Windows.Forms.Label labelReceiver)
		{
			// The controls are kept only for the pulse graphs and labels that are drawn when a
			// measurement ends.
			fPbEmitter = pbEmitter;
			fPbReceiver = pbReceiver;

			fLabelEmitter = labelEmitter;
			fLabelReceiver = labelReceiver;

//************************** particle's texture init

			fTexturePath = System.Windows.Forms.Application.StartupPath+"/textures/";

			fParticleTexture = new PtTexture2d();
			// If the texture fails to load, the method returns here, and the emitter, quad list,
			// pattern and LUT are left unbuilt.
			if(fParticleTexture.loadFromFile(fTexturePath+"particle.bmp",
				Gl.GL_CLAMP_TO_EDGE,Gl.GL_CLAMP_TO_EDGE,Gl.GL_LINEAR,Gl.GL_LINEAR,true) == false)
			{System.Windows.Forms.MessageBox.Show("Could not load texture");return false;}

//************************** emitter init

			fEmitter = new Emitter();
			// This must come before buildQuadDL and buildPatternLUT, because both read the
			// emitter's size, sample counts and placement.
			configureEmitter(fEmitter);

			fAutoRepeatEmitt = Config.emitterAutoEmitt;

//************************** build particle quad

			buildQuadDL(fEmitter.ParticleSize/2.0f);

			PtMath.initRandomGenerator();

//************************* build emitter pattern

			buildEmitterPattern();

//******************** build emitter pattern LUT

			ParticleEngine.buildPatternLUT(Config.halfSample);

			return true;
		}

		/// <summary>
		/// Takes the emitter's values from Config, for initialize and the settings window.
		/// </summary>
		public static void configureEmitter(Emitter emitter)
		{
			// Only copies values. The quad display list and the LUT are rebuilt by initialize or
			// setNewEmitter, not here.
			emitter.Position.init(Config.emitterPosX,Config.emitterPosY,Config.emitterPosZ);
			emitter.ParticleSpeed = Config.emitterParticleSpeed;
			emitter.EmittsPerSecond = Config.emitterEmittsPerSecond;
			emitter.ParticlesEmitTime = Config.emitterParticlesEmitTime;
			emitter.ParticlesEmitDelay = Config.emitterParticlesEmitDelay;
			emitter.ParticleLifeTime = Config.emitterParticleLifeTime;
			emitter.EmissionPlaneHalfSizeX = Config.emitterEmissionPlaneHalfSizeX;
			emitter.EmissionPlaneHalfSizeY = Config.emitterEmissionPlaneHalfSizeY;
			emitter.Spread = Config.emitterSpread;
			emitter.Pitch = Config.emitterPitch;
			emitter.Yaw = Config.emitterYaw;
			emitter.ParticleSize = Config.emitterParticleSize;
			// Sets the particle array length in initParticles and the wrap point of the ring index
			// in getNextFreeIndex.
			emitter.MaxParticles = Config.emitterMaxParticles;
			emitter.SamplesX = Config.emitterSamplesX;
			emitter.SamplesY = Config.emitterSamplesY;
		}

		/// <summary>
		/// Builds emitterPattern from Config's pattern values; buildPatternLUT must follow.
		/// </summary>
		public static void buildEmitterPattern()
		{
			// A new pattern object replaces the previous one. buildPatternLUT reads it, so the LUT
			// must be rebuilt after this call.
			emitterPattern = new PtRtTexture_LWL();
			
			byte[] ar;

			// Picks the cosine or the exponential profile. In the exponential profile, the x
			// component of the passed colour (1 here) is the base that the falloff is subtracted
			// from.
			if(Config.useEmitterPatternCalcCos)
			{
				ParticleEngine.buildEmitterPattern_Cos(
					out ar,
					Config.emitterPatternWidth,Config.emitterPatternHeight,new Vertex3f(1,0,0),
					Config.emitterCosM,Config.emitterCosIntensity,
					Config.emitterAngleX,
					Config.emitterAngleY,
					Config.emitterCosCalcAngleX,
					Config.emitterCosCalcAngleY);
			}
			else
			{
				ParticleEngine.buildEmitterPattern_Exp(
					out ar,
					Config.emitterPatternWidth,Config.emitterPatternHeight,new Vertex3f(1,0,0),
					Config.emitterExp,
					Config.emitterAngleX,
					Config.emitterAngleY);
			}
			
			// Stores the pattern as 3 bytes per pixel. Later, buildPatternLUT reads the x
			// component of getPixelColor as each pixel's intensity.
			emitterPattern.setData(ref ar,3,Config.emitterPatternWidth,Config.emitterPatternHeight);
		}

		/// <summary>
		/// Hands the caller the result of fEmitter.Clone() rather than fEmitter itself. Edits reach
		/// the engine only through setNewEmitter.
		/// </summary>
		public static void getEmitter(ref Emitter emitter)
		{
			emitter = fEmitter.Clone() as Emitter;
		}

		/// <summary>
		/// Stores a clone of the given emitter and rebuilds only what changed. A new MaxParticles
		/// recreates the array, dropping every live particle. A new ParticleSize recompiles the
		/// quad. The LUT is always rebuilt, because position, angles, plane size or sample counts
		/// may differ.
		/// </summary>
		public static void setNewEmitter(Emitter emitter)
		{
			int oldMaxParticles = fEmitter.MaxParticles;

			float oldParticleSize = fEmitter.ParticleSize;

			fEmitter = emitter.Clone() as Emitter;
			
			if(oldMaxParticles != fEmitter.MaxParticles)
			{	
				clearAll();
				initParticles();
			}

			// Cancels any forceEmitt request made before the swap.
			fForceEmitt = false;

			if(oldParticleSize != fEmitter.ParticleSize)	
			{
				buildQuadDL(fEmitter.ParticleSize/2.0f);
			}

			// Uses the current emitterPattern. Pattern settings changed in Config need
			// buildEmitterPattern to run before this call.
			buildPatternLUT(Config.halfSample);
		}

		/// <summary>
		/// Deletes the particle quad display list, if one was compiled.
		/// </summary>
		public static void free()
		{if(fQuadDL > 0){Gl.glDeleteLists(fQuadDL,1);}}	

		/// <summary>
		/// Particle is a reference type here, so the caller receives the live array element, and
		/// changes to it affect the simulation.
		/// </summary>
		public static Particle getParticle(int id)
		{
			return fParticles[id];
		}

		/// <summary>
		/// Creates particle array.
		/// </summary>
		public static void initParticles()
		{
			// Creates MaxParticles inactive particles. fArrayIndex is not reset, so
			// getNextFreeIndex continues from its old position, wrapping to 0 if it now lies past
			// the end.
			fParticles = new Particle[fEmitter.MaxParticles];
			for(int i=0;i<fParticles.Length;i++)
			{
				fParticles[i] = new Particle();
				fParticles[i].IsUsed = false;
			}

			CurrentParticles = 0;
		}

		/// <summary>
		/// Delete particle array.
		/// </summary>
		public static void clearAll()
		{
			// Leaves fParticles null afterwards. render then returns at once, while update and
			// reset need initParticles to run first.
			for(int i=0;i<fParticles.Length;i++)
			{
				fParticles[i] = null;
			}
			fParticles = null;

			CurrentParticles = 0;
		}

		/// <summary>
		/// Used when we want to load new scene. This function deactivates all particles.
		/// </summary>
		public static void reset()
		{
			// Keeps the array but deactivates every particle and ends any measurement, emptying
			// both record lists. The emitter's burst timers are left as they are.
			for(int i=0;i<fParticles.Length;i++)
			{
				fParticles[i].IsUsed = false;
			}						

			CurrentParticles = 0;

			fMeasurePulseNumber = 0;

			fMeasurePulse = false;

			fMeasurePulseMaxIntensity = 0.0f;

			fMeasurePulseTransmitter.Clear();

			fMeasurePulseReceiver.Clear();
		}

		/// <summary>
		/// Sets force emitt flag to true.Next update loop will generate particle cloud.
		/// </summary>
		public static void forceEmitt()
		{
			// Consumed by the next addParticles call, which emits a pulse at once and restarts the
			// burst timer.
			fForceEmitt = true;
		}

		public static void setAutoEmitt(bool auto)
		{
			// Takes effect in addParticles the next time the emitter is idle between bursts.
			fAutoRepeatEmitt = auto;
		}

		public static void setPulseMeasure()
		{
			// Measurement stays on until updateParticles counts no moving particles, draws both
			// graphs and switches it off. Old records are cleared only by reset.
			fMeasurePulse = true;
		}

		/// <summary>
		/// Return next free index in particle array. When we reach the end of particle array,
		/// we restart the searching.
		/// </summary>
		/// <returns>next free index in particls aray.</returns>
		static int getNextFreeIndex()
		{
			// Does not look at IsUsed. It walks the array as a ring, so when more particles are
			// emitted than MaxParticles, live particles in reused slots are overwritten. Example
			// with MaxParticles 4: index 3 becomes 4, which is greater than 3, so it wraps to 0.
			// It only ever returns 0 to MaxParticles-1.
			fArrayIndex++; //goto next position in particle array

			if(fArrayIndex > fEmitter.MaxParticles-1) //reached the end of array ?
				fArrayIndex = 0; //restart searching

			return fArrayIndex;
		}

		/// <summary>
		/// Builds emitter intensity matrix
		/// </summary>
		public static void buildPatternLUT(bool halfSample)
		{
			// The old table is dropped first, so without a loaded scene the LUT stays null and
			// nothing is emitted.
			if(emitterPatternLUT != null)
				emitterPatternLUT = null;

			if(Scene.IsLoaded == false)
				return;

//***************** calculate matrix with intencitity gradient based upon emitting plane size 

			float emitterWidth = 2 * fEmitter.EmissionPlaneHalfSizeX;
			float emitterHeight = 2 * fEmitter.EmissionPlaneHalfSizeY;
			
			float emitterHalfWidth = fEmitter.EmissionPlaneHalfSizeX;
			float emitterHalfHeight = fEmitter.EmissionPlaneHalfSizeY;

			// The step values divide the plane into SamplesX equal cells. With halfSample, points
			// sit at cell centres; otherwise the second step spreads them edge to edge. Example
			// with half size 1 (width 2) and SamplesX 3: cell centres give -0.667, 0 and 0.667,
			// while edge to edge gives -1, 0 and 1. A single sample without halfSample sits at 0.
			float widthStep = emitterWidth/fEmitter.SamplesX;			
			float heightStep = emitterHeight/fEmitter.SamplesY;	

			float widthStep2 = 0.0f;
			float heightStep2 = 0.0f;

			if(fEmitter.SamplesX > 1)
				widthStep2 = emitterWidth/(fEmitter.SamplesX-1);

			if(fEmitter.SamplesY > 1)
				heightStep2 = emitterHeight/(fEmitter.SamplesY-1);

			float halfWidthStep = 0.5f * widthStep;
			float halfHeightStep = 0.5f * heightStep;

			// Half the fan angle, in degrees, is used as the start of the fan.
			float angleX = Config.emitterAngleX/2.0f;
			float angleY = Config.emitterAngleY/2.0f;

			// The angle per pattern pixel. Each pixel aims at the centre of its own angular slot.
			// Example with emitterAngleX 30 and width 3: the step is 10, so pixels aim at -10, 0
			// and 10 degrees.
			float xStep = Config.emitterAngleX/emitterPattern.Width;
			float yStep = Config.emitterAngleY/emitterPattern.Height;

			// Reused for every entry. y and z are reassigned in each branch before use, and x is
			// set to 0 each time.
			Vertex3f pos = new Vertex3f();			
			
//**************** expand LUT

			int globWidth = fEmitter.SamplesX * emitterPattern.Width;
			int globHeight = fEmitter.SamplesY * emitterPattern.Height;

			// Example: SamplesX 2 and pattern width 3 give 6 columns, and sample 1, pixel 2 lands
			// in column 1*3+2 = 5.
			emitterPatternLUT = new EmitterPatternLUT[globWidth,globHeight];

			for(int y=0;y<fEmitter.SamplesY;y++)
			{
				for(int x=0;x<fEmitter.SamplesX;x++)
				{
					for(int j=0;j<emitterPattern.Height;j++)
					{
						for(int i=0;i<emitterPattern.Width;i++)
						{	
							int globX = x * emitterPattern.Width + i;
							int globY = y * emitterPattern.Height + j;

							emitterPatternLUT[globX,globY] = new EmitterPatternLUT();

							// The offset lies in the local y–z plane at x = 0. Height drives y and
							// width drives z, before the pitch and yaw rotations.
							pos.x = 0;
							
							if(halfSample)
							{
								pos.y = - emitterHalfHeight + halfHeightStep + y * heightStep;
								pos.z = - emitterHalfWidth + halfWidthStep + x * widthStep;
							}
							else
							{
//***************** start ray differently (based upon sampling)

								if(fEmitter.SamplesY > 1)
									pos.y = - emitterHalfHeight + y * heightStep2;
								else
									pos.y = 0;

								if(fEmitter.SamplesX > 1)
									pos.z = - emitterHalfWidth + x * widthStep2;
								else
									pos.z = 0;
							}

//*************** rotate vector movement and direction vectors

							if(fEmitter.Pitch != 0)
								PtMath3d.vectorRotateZ3(ref pos,PtMath.degToRad(fEmitter.Pitch));

							// The offset is rotated by pitch about Z and then by yaw about Y. This
							// is the same order used for the direction below, so the plane turns
							// with the emitter.
							if(fEmitter.Yaw != 0)
								PtMath3d.vectorRotateY3(ref pos,PtMath.degToRad(fEmitter.Yaw));

							// The rotated z offset is subtracted, so with zero pitch and yaw a
							// larger sample column x moves the start point toward negative z.
							emitterPatternLUT[globX,globY].Position = new Vertex3f();
							emitterPatternLUT[globX,globY].Position.x = fEmitter.Position.x + pos.x;
							emitterPatternLUT[globX,globY].Position.y = fEmitter.Position.y + pos.y;
							emitterPatternLUT[globX,globY].Position.z = fEmitter.Position.z - pos.z;

//**************** calculate intensity according to texture / calculation / sampling

							Vertex3f color = emitterPattern.getPixelColor(i,j);
							// addParticles skips entries whose intensity is below 0.1.
							emitterPatternLUT[globX,globY].intensity = color.x;

//************** test 1x1 with medium in the way

							float xa = -angleX + i * xStep + 0.5f * xStep;
							float ya = -angleY + j * yStep + 0.5f * yStep;					

							// Starts along +x and is turned by pitch plus the row angle, then by
							// yaw plus the column angle. Rows therefore fan in pitch and columns
							// in yaw, and every sample cell gets the same fan.
							emitterPatternLUT[globX,globY].Direction = new Vertex3f(1,0,0);
							PtMath3d.vectorRotateZ3(ref emitterPatternLUT[globX,globY].Direction,PtMath.degToRad(fEmitter.Pitch + ya));			
							PtMath3d.vectorRotateY3(ref emitterPatternLUT[globX,globY].Direction,PtMath.degToRad(fEmitter.Yaw + xa));	


							// A box of ±1 around the start point. The first mesh in array order
							// whose bounding box meets it supplies the starting refractive index;
							// otherwise the index stays 1.0. addParticles passes this index to
							// setSpeed.
							PtBoundingBoxRt_LWL bbox = new PtBoundingBoxRt_LWL();
							bbox.setMinVertex(new Vertex3f(emitterPatternLUT[globX,globY].Position.x-1,emitterPatternLUT[globX,globY].Position.y-1,emitterPatternLUT[globX,globY].Position.z-1));
							bbox.setMaxVertex(new Vertex3f(emitterPatternLUT[globX,globY].Position.x+1,emitterPatternLUT[globX,globY].Position.y+1,emitterPatternLUT[globX,globY].Position.z+1));
							bbox.generateBoundingBox();
							
							emitterPatternLUT[globX,globY].n = 1.0f;							

							// Needs Scene.model.meshs to be set. The break means an earlier mesh
							// wins when several boxes overlap.
							for(int meshIdx=0;meshIdx<Scene.model.meshs.Length;meshIdx++)
							{
								if(Scene.model.meshs[meshIdx].BB.intersectsBoundingBox(ref bbox) == true)
								{
									emitterPatternLUT[globX,globY].n = Scene.model.meshs[meshIdx].refractiveIndex;
									break;
								}
							}							
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates new particles and add them to particle array.
		/// </summary>
		public static void addParticles()
		{
			// Without a LUT there is nothing to emit from, and the burst timers do not advance
			// either.
			if(emitterPatternLUT == null)
				return;

//******************************* generate cloud of particles

			int mustEmit = 0;
			int index;

			// The interval between pulses, in seconds. Example: 20 emits per second gives 0.05 s.
			float timeForEmission = 1.0f/fEmitter.EmittsPerSecond; //in seconds

			float fDiffTime = (float)PtTimer.FrameTime;

			// Limits each frame step to between 0 and 0.05 s, so a long stall advances the timers
			// by at most 0.05 s.
			fDiffTime = PtMath.clamp(fDiffTime,0.0f,fMaxFrameTimeDif);
			
			// Setting the accumulator to a full interval makes the check below fire on this call,
			// and zeroing fPTime starts a fresh burst.
			if(fForceEmitt == true)
			{
				fCurrentEmitTime = timeForEmission; //emitt particles nomatter what
				fPTime = 0;
				fIsEmittTime = true;
			}

			// The emitter alternates between two phases. While emitting, fPTime counts up to
			// ParticlesEmitTime, with 0.001 s of slack. While idle with auto repeat on, it counts
			// up to ParticlesEmitDelay and then turns emission back on.
			if(fIsEmittTime == true)
			{
				fCurrentEmitTime += fDiffTime; //calculate current frame time

				if(fCurrentEmitTime >= timeForEmission)
				{
					// The accumulator is zeroed rather than reduced by the interval, so surplus
					// time is dropped and at most one pulse leaves per call.
					fCurrentEmitTime = 0.0f;
					mustEmit = 1;
				}

				//calculate emitter time

				fPTime += fDiffTime; //remained emitter emitt time

				if(fPTime >= fEmitter.ParticlesEmitTime-0.001f) //emitt time reached ?
				{
					fPTime = 0.0f;
					fIsEmittTime = false; //reset emitter emitt time
				}
			}
			else
			if(fAutoRepeatEmitt == true)
			{
				fPTime += fDiffTime; //remained emitter emitt time

				if(fPTime >= fEmitter.ParticlesEmitDelay) //emitt time reached ?
				{
					fPTime = 0.0f;
					fIsEmittTime = true; //reset emitter emitt time
				}
			}

			// The force request is consumed whether or not it was acted on.
			fForceEmitt = false;

//***************** add new particle in array

			float pulseIntensity = 0.0f;

			// A pulse emits one particle for every LUT entry with intensity at least 0.1, across
			// all sample cells and pattern pixels. If that count exceeds MaxParticles, the ring
			// index wraps within the same pulse.
			if(mustEmit > 0)
			{
				for(int y=0;y<fEmitter.SamplesY;y++)
				{
					for(int x=0;x<fEmitter.SamplesX;x++)
					{
						for(int j=0;j<emitterPattern.Height;j++)
						{
							for(int i=0;i<emitterPattern.Width;i++)
							{	
								int globX = x * emitterPattern.Width + i;
								int globY = y * emitterPattern.Height + j;
								
								if(emitterPatternLUT[globX,globY].intensity < 0.1f)
									continue;
                		
								index = getNextFreeIndex(); //get free position in array
								
								if(index != -1) //free particle found ?
								{
									// The particle copies the LUT entry's start point and
									// direction and gets red equal to the entry's intensity. Its
									// speed comes from the emitter speed and the starting medium
									// index. IsDone false lets updateParticles move it.
									fParticles[index].Age = 0.0f;
									fParticles[index].Position.init(emitterPatternLUT[globX,globY].Position);
									fParticles[index].Direction.init(emitterPatternLUT[globX,globY].Direction);
									fParticles[index].Color.init(emitterPatternLUT[globX,globY].intensity,0.0f,0.0f,1.0f);
									fParticles[index].setSpeed(fEmitter.ParticleSpeed,emitterPatternLUT[globX,globY].n);
									fParticles[index].pulseNumber = fMeasurePulseNumber;
									
									fParticles[index].IsUsed = true;
									fParticles[index].IsDone = false;
									
									// Sums the intensities of the particles emitted in this pulse
									// for the transmitter record.
									if(fMeasurePulse)
									{
										pulseIntensity += emitterPatternLUT[globX,globY].intensity;
									}
								}
							}
						}
					}
				}
			}

//***************** store pulse measurement

			if(fMeasurePulse && mustEmit > 0)
			{
				// Keeps the largest pulse sum, which both graphs use as their full height.
				if(pulseIntensity > fMeasurePulseMaxIntensity)
				{
					fMeasurePulseMaxIntensity = pulseIntensity;
				}

				EmitterPulseParams temp = new EmitterPulseParams();
				temp.Intensity = pulseIntensity;
				// A raw performance-counter value. The graph code divides differences by
				// PtTimer.Frequency to get seconds.
				QueryPerformanceCounter(out temp.TimeStamp);
				fMeasurePulseTransmitter.Add(temp);

				// Raised after the pulse, so the next pulse's particles carry the next number.
				fMeasurePulseNumber++;
			}
		}

		/// <summary>
		/// Draws each recorded pulse as a red vertical line on white. Its x position comes from the
		/// time since the first pulse, and its height is proportional to the pulse's intensity
		/// relative to the maximum.
		/// </summary>
		private static void drawTransmitter()
		{
			if(fMeasurePulseTransmitter.Count == 0)
				return;

			float maxValue = fMeasurePulseMaxIntensity;

			int topSpace = 10;
			int heightSpace = 5;
			
			if(maxValue == 0.0f)
				return;
			
			// Maps the maximum intensity onto the image height minus two 5-pixel margins.
			float yStep = ((float)fPbEmitter.Image.Height-2*heightSpace)/maxValue;	
			float measurementStep;
			
			if(fMeasurePulseTransmitter.Count == 1)
			{
				measurementStep = 0.0f;
			}
			else
			{
				measurementStep = 1.5f * fEmitter.ParticlesEmitTime;
			}

			// The time axis spans 1.5 × ParticlesEmitTime across the width minus two 10-pixel
			// margins. Example: width 220 and emit time 0.1 s give 200/0.15 ≈ 1333 px/s, so a
			// pulse 0.03 s after the first lands at x = 10 + 40 = 50.
			float xStep = ((float)fPbEmitter.Image.Width-2*topSpace)/measurementStep;
			
			Graphics g = Graphics.FromImage(fPbEmitter.Image);
			g.Clear(Color.White);

			// With a single record the step above is a zero divisor, and this branch does not use
			// xStep; the line is drawn at the left margin.
			if(fMeasurePulseTransmitter.Count == 1)
			{
				int x,y,x1,y1,intensityY;

				x = topSpace;
				y = fPbEmitter.Image.Height - heightSpace;
			
				x1 = x;
				intensityY = (int)Math.Round(((EmitterPulseParams)fMeasurePulseTransmitter[0]).Intensity*yStep);
				y1 = fPbEmitter.Image.Height - intensityY;

				g.DrawLine(Pens.Red,x,y,x1,y1);
			}
			else
			{
				float diffTime;

				for(int i=0;i<fMeasurePulseTransmitter.Count;i++)
				{
					int x,y,x1,y1,intensityY;

					diffTime = ((EmitterPulseParams)fMeasurePulseTransmitter[i]).TimeStamp - ((EmitterPulseParams)fMeasurePulseTransmitter[0]).TimeStamp;					
					diffTime /= PtTimer.Frequency;

					x = topSpace + (int)Math.Round((diffTime*xStep));
					y = fPbEmitter.Image.Height - heightSpace;				

					x1 = x;
					intensityY = (int)Math.Round(((EmitterPulseParams)fMeasurePulseTransmitter[i]).Intensity*yStep);
					y1 = fPbEmitter.Image.Height - intensityY;

					g.DrawLine(Pens.Red,x,y,x1,y1);
				}
			}

			// The Graphics object is released before Refresh, so the box repaints with the
			// finished image.
			g.Dispose();
			fPbEmitter.Refresh();

			float totalMeasureTimeDif = 0.0f;
			if(fMeasurePulseTransmitter.Count > 1)
			{
				// Counter ticks are converted to milliseconds. Example: 300000 ticks at 3000000
				// per second gives 100 ms.
				totalMeasureTimeDif = ((EmitterPulseParams)fMeasurePulseTransmitter[fMeasurePulseTransmitter.Count-1]).TimeStamp - ((EmitterPulseParams)fMeasurePulseTransmitter[0]).TimeStamp;				
				totalMeasureTimeDif = (1000*totalMeasureTimeDif) / PtTimer.Frequency;
			}

			fLabelEmitter.Text = "TimeDiff: "+totalMeasureTimeDif.ToString("0")+" ms";
		}

		/// <summary>
		/// Needs at least two receiver records. Hits are grouped into time bins, and each bin is
		/// drawn as one line. The scales match drawTransmitter, so a bin that gathers a whole pulse
		/// reaches that pulse's height.
		/// </summary>
		private static void drawReceiver()
		{
			if(fMeasurePulseReceiver.Count < 2)
				return;

			float pulseWidth;
			long startTime = ((EmitterPulseParams)fMeasurePulseReceiver[0]).TimeStamp;
			float buffer = 0.0f;
			
			float pulseMaxIntensity = fMeasurePulseMaxIntensity;
			
			if(pulseMaxIntensity == 0.0f)
				return;

			int topSpace = 10;
			int heightSpace = 5;

			float yStep = ((float)fPbReceiver.Image.Height-2*heightSpace)/pulseMaxIntensity;	
			float measureWidth = 1.5f * fEmitter.ParticlesEmitTime;
			float xStep = ((float)fPbReceiver.Image.Width-2*topSpace)/measureWidth;	

			// The bin width in seconds is 1 divided by the plot width in pixels. Example: width
			// 220 gives 1/200 = 0.005 s.
			float examPulseWidth = 1.0f/(fPbReceiver.Image.Width-2*topSpace);
			
			Graphics g = Graphics.FromImage(fPbReceiver.Image);
			g.Clear(Color.White);

			// Hits within the bin width of the current bin's first hit are summed. A later hit
			// draws the finished bin at that first hit's time and starts a new bin with itself.
			// Records are in hit order, so their times never decrease.
			for(int meas = 0;meas < fMeasurePulseReceiver.Count;meas++)
			{
				pulseWidth = (((EmitterPulseParams)fMeasurePulseReceiver[meas]).TimeStamp - startTime);

				pulseWidth /= PtTimer.Frequency;
				
				if(pulseWidth <= examPulseWidth)
				{
					buffer += ((EmitterPulseParams)fMeasurePulseReceiver[meas]).Intensity;
				}
				else
				if(pulseWidth > examPulseWidth)
				{
					float diffTime;
					
					diffTime = startTime - ((EmitterPulseParams)fMeasurePulseReceiver[0]).TimeStamp;
					diffTime /= PtTimer.Frequency;

					int x,y,x1,y1,intensityY;

					x = topSpace + (int)Math.Round((diffTime*xStep));
					y = fPbReceiver.Image.Height - heightSpace;
			
					x1 = x;
					intensityY = (int)Math.Round(buffer*yStep);
					// Bars rise from a baseline 5 pixels above the bottom edge.
					y1 = fPbReceiver.Image.Height - heightSpace - intensityY;

					g.DrawLine(Pens.Red,x,y,x1,y1);
					
					startTime = ((EmitterPulseParams)fMeasurePulseReceiver[meas]).TimeStamp;
					buffer = ((EmitterPulseParams)fMeasurePulseReceiver[meas]).Intensity;	
				}
			}
			
			//draw the last pulse			

			float lastDiffTime;
					
			// The loop only draws a bin when a later hit closes it, so the open bin is drawn here.
			lastDiffTime = startTime - ((EmitterPulseParams)fMeasurePulseReceiver[0]).TimeStamp;
			lastDiffTime /= PtTimer.Frequency;

			int lastX,lastIntensityY;

			lastX = topSpace + (int)Math.Round((lastDiffTime*xStep));

			int lastY = fPbReceiver.Image.Height - heightSpace;
			
			lastIntensityY = (int)Math.Round(buffer*yStep);
			int lastY1 = fPbReceiver.Image.Height - heightSpace - lastIntensityY;

			g.DrawLine(Pens.Red,lastX,lastY,lastX,lastY1);


			g.Dispose();
			fPbReceiver.Refresh();

			float totalMeasureTimeDif = 0.0f;
			if(fMeasurePulseReceiver.Count > 1)
			{
				totalMeasureTimeDif = ((EmitterPulseParams)fMeasurePulseReceiver[fMeasurePulseReceiver.Count-1]).TimeStamp - ((EmitterPulseParams)fMeasurePulseReceiver[0]).TimeStamp;				
				totalMeasureTimeDif = (1000*totalMeasureTimeDif) / PtTimer.Frequency;
			}

			fLabelReceiver.Text = "TimeDiff: "+totalMeasureTimeDif.ToString("0")+" ms";
		}

		/// <summary>
		/// Updates particle positions and delete used particles. This function must be invoked for every frame.
		/// </summary>
		public static void update()
		{
			// Nothing runs without a scene or while paused, so the burst timers and particle ages
			// are frozen then.
			if(Scene.IsLoaded == false)
				return;

			if(Config.paused == true)
				return;

			// New particles are emitted before the move step, so they already travel this frame.
			// Exceptions from either step are caught and discarded, leaving state as far as it
			// got.
			try
			{
				addParticles();
				updateParticles();
			}
			catch
			{
			}
		}

		public static void updateParticles()
		{
			// Uses the same 0.05 s limit as addParticles, so emission and movement share one time
			// step.
			float fDiffTime = (float)PtTimer.FrameTime;
			fDiffTime = PtMath.clamp(fDiffTime,0.0f,fMaxFrameTimeDif);
			// Lengthens the collision ray slightly, so a surface right at the end of this frame's
			// move is still found.
			float extraLen = 0.001f;

			// Recounted each frame. Only particles that are still moving and did not reach the
			// receiver this frame are counted.
			CurrentParticles = 0;

			for(int i=0;i<fParticles.Length;i++)
			{
				if(fParticles[i].IsUsed == true)
				{			

					// Done particles keep ageing and stay drawn until their lifetime runs out.
					fParticles[i].Age += fDiffTime;

					if(fParticles[i].Age > fEmitter.ParticleLifeTime) //deactivate particle, because it's life is over
					{
						fParticles[i].IsUsed = false; 
					}
					else if(fMeasurePulse == true && 
						    fParticles[i].Position.x > Config.receiverPosX + 10.0f) //! heuristic !
					{
						// During a measurement, particles well past the receiver are removed so
						// that the moving count can reach zero and end the measurement.
						fParticles[i].IsUsed = false;
					}
					else
					{

//************ calculate distance that particle will pass during the frame
					
						float moveLen = fParticles[i].getCurrentSpeed() * fDiffTime;

//************ construct ray and test movement for intersection (triangle)

						PtRay ray = new PtRay();		
						// Passed by reference to the collision tests. The receiver is tried first
						// with the full length, and the value left afterwards is used as the
						// distance to the hit.
						float distance = moveLen + extraLen;
						float speed = fParticles[i].getCurrentSpeed();
					
						ray.Origin.init(fParticles[i].Position);

						ray.Direction.init(fParticles[i].Direction);

				
						bool receiverHit = false;
						bool finalHit = false;

						if(fParticles[i].IsDone == false)
						{
							// A receiver hit marks the particle done without moving it, so it
							// rests there and is not counted.
							receiverHit = checkCollisionReceiver(ref fParticles[i],ref ray,ref distance);

							if(receiverHit == false)
							{
								finalHit = checkCollision(ref fParticles[i],ref ray,ref distance,Config.useMeshOpt);

								if(finalHit == true)
								{
//**************** calculate movement time to hitpoint
							
									float timeToHit = distance / speed; 

									float diffTime = fDiffTime - timeToHit; //remaining time

									float moveLen2 = fParticles[i].getCurrentSpeed() * diffTime;

									if(moveLen2 > 0)
									{
										fParticles[i].Position.x += fParticles[i].Direction.x * moveLen2;
										fParticles[i].Position.y += fParticles[i].Direction.y * moveLen2;
										fParticles[i].Position.z += fParticles[i].Direction.z * moveLen2;
									}
								}
								else
								{
									fParticles[i].Position.x += fParticles[i].Direction.x * moveLen;
									fParticles[i].Position.y += fParticles[i].Direction.y * moveLen;
									fParticles[i].Position.z += fParticles[i].Direction.z * moveLen;
								}

								// Only particles that reach this point are counted as moving.
								if(fParticles[i].IsUsed == true)
									CurrentParticles++;
							}
						}
					}
				}
			}

			// A measurement ends once nothing is moving, and both graphs are drawn only at that
			// moment.
			if(fMeasurePulse == true && CurrentParticles == 0)
			{
				drawTransmitter();
				drawReceiver();
				fMeasurePulse = false;
			}
		}

//******************************* mesh optimization

		public static void CalcMeshDistances()
		{
			// For each mesh, takes the first vertex of each of its first three triangles and keeps
			// the smallest distance from the x axis, √(y²+z²). Every mesh therefore needs at least
			// three triangles. Example: (y,z) = (3,4), (0,6), (5,0) give 5, 6 and 5, so 5 is kept.
			// This must run before checkCollision is used with the optimization on.
			_meshMinDistances = new float[Scene.model.meshs.Length];
			{
				float x,y,len1,len2,len3;

				for(int i=0;i<Scene.model.meshs.Length;i++)
				{
					x = Scene.model.meshs[i].triangles[0].fV1.y;
					y = Scene.model.meshs[i].triangles[0].fV1.z;
					len1 = (float)Math.Sqrt(x*x+y*y);

					x = Scene.model.meshs[i].triangles[1].fV1.y;
					y = Scene.model.meshs[i].triangles[1].fV1.z;
					len2 = (float)Math.Sqrt(x*x+y*y);				

					x = Scene.model.meshs[i].triangles[2].fV1.y;
					y = Scene.model.meshs[i].triangles[2].fV1.z;
					len3 = (float)Math.Sqrt(x*x+y*y);

					_meshMinDistances[i] = len1;

					if(len2 < _meshMinDistances[i]) _meshMinDistances[i] = len2;
					if(len3 < _meshMinDistances[i]) _meshMinDistances[i] = len3;
				}
			}
		}

		/// <summary>
		/// Checks if a ray is hit any triangle.
		/// </summary>
		static bool checkCollision(
			ref Particle particle,		
			ref PtRay ray,
			ref float distance,
			bool useMeshOpt)
		{
			// Tests the ray against triangles, keeping the last hit reported in loop order. On a
			// hit, it moves the particle to the hit point and bends or reflects its direction.
			bool totalResult = false;

//********************** get potential mesh execute

			PtRtTriangle_LWL resTriangle = null;
			IntersectionType resIntersectionType = IntersectionType.IT_MISS;

			if(useMeshOpt == true)
			{
				// The particle's distance from the x axis.
				float r = (float)Math.Sqrt(particle.Position.y*particle.Position.y + particle.Position.z*particle.Position.z);

				int id1 = -1;
				int id2 = -1;

				// Takes the first mesh in array order whose stored radius is at least r, plus the
				// mesh before it. Example: radii [1, 2, 3] and r = 1.5 give meshes 1 and 0. When r
				// exceeds every radius, no mesh is tested and the result is false.
				for(int i=0;i<_meshMinDistances.Length;i++)
				{
					if(_meshMinDistances[i] >= r)
					{
						id1 = i;
						id2 = i-1;
						break;
					}
				}

				// When mesh 0 is chosen, the neighbour index is -1, and only one mesh is tested.
				if(id1 > -1 && id1 < Scene.model.meshs.Length)
				{
					for(int t=0;t<Scene.model.meshs[id1].triangles.Length;t++)
					{
						IntersectionType res = Scene.model.meshs[id1].triangles[t].intersect(ref ray,ref distance);

						if(res == IntersectionType.IT_OUT || res == IntersectionType.IT_INPRIM)
						{
							resTriangle = Scene.model.meshs[id1].triangles[t];
							resIntersectionType = res;
							totalResult = true;
						}
					}
				}

				if(id2 > -1 && id2 < Scene.model.meshs.Length)
				{
					for(int t=0;t<Scene.model.meshs[id2].triangles.Length;t++)
					{
						IntersectionType res = Scene.model.meshs[id2].triangles[t].intersect(ref ray,ref distance);

						if(res == IntersectionType.IT_OUT || res == IntersectionType.IT_INPRIM)
						{
							resTriangle = Scene.model.meshs[id2].triangles[t];
							resIntersectionType = res;
							totalResult = true;
						}
					}
				}
			}
			else
			{
				for(int m=0;m<Scene.model.meshs.Length;m++)
				{
					for(int t=0;t<Scene.model.meshs[m].triangles.Length;t++)
					{
						IntersectionType res = Scene.model.meshs[m].triangles[t].intersect(ref ray,ref distance);

						if(res == IntersectionType.IT_OUT || res == IntersectionType.IT_INPRIM)
						{
							resTriangle = Scene.model.meshs[m].triangles[t];
							resIntersectionType = res;
							totalResult = true;
						}
					}
				}
			}

		
//************************ handle refraction


			if(resIntersectionType == IntersectionType.IT_OUT || 
				resIntersectionType == IntersectionType.IT_INPRIM)
			{
				//get intersection point

				Vertex3f hitPoint = new Vertex3f();

                // distance now holds the hit distance left by intersect.
                hitPoint.x = ray.Origin.x + ray.Direction.x * distance;
                hitPoint.y = ray.Origin.y + ray.Direction.y * distance;
                hitPoint.z = ray.Origin.z + ray.Direction.z * distance;

                //get intersetion point normal

				Vertex3f normal = new Vertex3f(resTriangle.getNormal(ref hitPoint,false));

//***************** get refractive index of medium

				float n1 = resTriangle.refractiveIndex;
				float n2;

				// The mesh after the hit triangle's mesh in array order supplies the index on the
				// far side; past the last mesh, Config.defNAir is used. Example: a triangle of
				// mesh 2 in a three-mesh model gives index 3, so the far side is air.
				int id = resTriangle.parentMeshIndex+1;

				if(id >= 0 && id < Scene.model.meshs.Length)
				{
					n2 = Scene.model.meshs[id].refractiveIndex;
				}
				else
					n2 = Config.defNAir;
                
//*********************** handle refraction on next medium, if there is some

				float angleAlpha;
				bool totalLightRefection = false;

				float refractionAngle;
				float incendentAngle;
				float emergenceAngle;

				// The dot product gives the cosine of the angle between the ray and the surface
				// normal, and Acos turns it into an angle in radians.
				float cosAngle = ray.Direction.dotProduct(normal);
				angleAlpha = (float)Math.Acos((double)cosAngle);
				
				// IT_INPRIM uses the indices and angle as they are. The other case swaps the two
				// indices and measures the angle against the reversed normal (π minus the angle).
				// In both cases, going from a higher to a lower index beyond the critical angle
				// asin(n2/n1) reflects the ray. Example: 1.5 to 1.0 gives about 0.730 rad, so an
				// angle of 0.8 rad reflects.
				if(resIntersectionType == IntersectionType.IT_INPRIM) 
				{
					if(n1 > n2)
					{
						incendentAngle = (float)Math.Asin((double)(n2/n1));

						if(angleAlpha >= incendentAngle)//total light reflection ?
						{
							totalLightRefection = true;

							// With a coefficient of 2 × cos, the new direction becomes d minus
							// 2(d·n)n, which is the mirror reflection about the surface.
							refractionAngle = 2.0f*cosAngle;
						}
						else
						{
							emergenceAngle = (float)Math.Asin((double)(n1*(float)Math.Sin((double)angleAlpha)/n2));
							refractionAngle = (float)Math.Abs(angleAlpha - emergenceAngle);
						}	
					}
					else
					{
						emergenceAngle = (float)Math.Asin((double)(n1*(float)Math.Sin((double)angleAlpha)/n2));
						refractionAngle = -(float)Math.Abs(angleAlpha - emergenceAngle);
					}
				}
				else
				{
					// Swaps the indices for the IT_OUT case.
					float a = n1;

					n1 = n2;
					n2 = a;

					angleAlpha = PtMath.degToRad(180.0f) - angleAlpha;

					if(n1 < n2)
					{
						emergenceAngle = (float)Math.Asin((double)(n1*(float)Math.Sin((double)angleAlpha)/n2));
						refractionAngle = (float)Math.Abs(angleAlpha - emergenceAngle);
					}
					else
					{
						incendentAngle = (float)Math.Asin((double)(n2/n1));

						if(angleAlpha >= incendentAngle)//total light reflection ?
						{
							totalLightRefection = true;

							refractionAngle = 2.0f*cosAngle;
						}
						else
						{
							emergenceAngle = (float)Math.Asin((double)(n1*(float)Math.Sin((double)angleAlpha)/n2));
							refractionAngle = -(float)Math.Abs(angleAlpha - emergenceAngle);
						}	
					}
				}
				
				// The new direction is the old one minus the coefficient times the normal. For
				// refraction the coefficient is the angle difference in radians, with a sign
				// chosen by the branch. The vector is normalized afterwards.
				Vertex3f r = new Vertex3f();
				r.x = ray.Direction.x - refractionAngle * normal.x;
				r.y = ray.Direction.y - refractionAngle * normal.y;
				r.z = ray.Direction.z - refractionAngle * normal.z;	

				r.normalize();

				// The index is updated only when the ray refracts, so a reflected particle keeps
				// its medium and speed.
				particle.Position.init(hitPoint);
				particle.Direction.init(r);

				if(totalLightRefection == false)
					particle.setN(n2);
			}

			// True when any triangle reported a hit.
			return totalResult;
		}
		
//****************************** check collision on receiver plane


		static bool checkCollisionReceiver(
			ref Particle particle,		
			ref PtRay ray,
			ref float distance)
		{
			// Tests only the first mesh of Scene.receiver. A hit leaves position and direction
			// unchanged.
			bool totalResult = false;

//********************** get potential mesh execute

			IntersectionType resIntersectionType = IntersectionType.IT_MISS;

			// Any triangle reporting a hit counts. intersect may shorten distance, which the
			// caller reuses.
			for(int t=0;t<Scene.receiver.meshs[0].triangles.Length;t++)
			{
				IntersectionType res = Scene.receiver.meshs[0].triangles[t].intersect(ref ray,ref distance);

				if(res == IntersectionType.IT_OUT || res == IntersectionType.IT_INPRIM)
				{
					resIntersectionType = res;
					totalResult = true;
				}
			}

			if(resIntersectionType == IntersectionType.IT_OUT || 
				resIntersectionType == IntersectionType.IT_INPRIM)
			{
				//create measurements

				if(fMeasurePulse == true)
				{
					EmitterPulseParams temp = new EmitterPulseParams();
					// The particle's red value, which addParticles set to the LUT intensity it was
					// emitted with.
					temp.Intensity = particle.Color.x;
					temp.PulseNumber = particle.pulseNumber;
					QueryPerformanceCounter(out temp.TimeStamp);
					fMeasurePulseReceiver.Add(temp);					
				}

				// The particle stays drawn but is marked done, so updateParticles no longer moves
				// or counts it.
				particle.IsUsed = true; //used by receiver emitter, but not visible
				particle.IsDone = true;
			}

			return totalResult;
		}
		
		/// <summary>
		/// Renders particles.
		/// </summary>
		public static void render()
		{
			// Nothing is drawn after clearAll, or before initParticles has run.
			if(fParticles == null)
				return;

			float[] modelMatrix = new float[16];
			
			fParticleTexture.bind();

			Gl.glEnable(Gl.GL_TEXTURE_2D);
			Gl.glEnable(Gl.GL_BLEND);

			// Additive blending, so overlapping particles brighten one another.
			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE);

			Gl.glDisable(Gl.GL_CULL_FACE);

			// With depthDraw set, particles show through scene geometry. At the end, depth test
			// and face culling are switched on again whatever their earlier state.
			if(Config.depthDraw == true)
				Gl.glDisable(Gl.GL_DEPTH_TEST);

			Gl.glColor4f(1.0f,1.0f,1.0f,1.0f);

			for(int i=0;i<fParticles.Length;i++)
			{
				if(fParticles[i].IsUsed == false)
				{
					continue;
				}

				Gl.glColor4f(fParticles[i].Color.x,fParticles[i].Color.y,fParticles[i].Color.z,fParticles[i].Color.w);

				Gl.glPushMatrix();

				Gl.glTranslatef(fParticles[i].Position.x,fParticles[i].Position.y,fParticles[i].Position.z); 

				// Keeps the translation of the current modelview matrix but replaces its
				// upper-left 3×3 with identity. The quad then faces the viewer with no rotation or
				// scale.
				Gl.glGetFloatv(Gl.GL_MODELVIEW_MATRIX, modelMatrix); 

				// The identity block is symmetric, so the row-major versus column-major order of
				// the array does not matter here.
				for(int rows=0;rows<3;rows++)
				{
					for(int cols=0;cols<3;cols++)
					{
						if(rows == cols)
							modelMatrix[rows*4+cols] = 1.0f; 
						else
							modelMatrix[rows*4+cols] = 0.0f;
					}
				}

				Gl.glLoadMatrixf(modelMatrix);
				
				Gl.glCallList(fQuadDL); 

				Gl.glPopMatrix();				
			}

			Gl.glDisable(Gl.GL_TEXTURE_2D);
			Gl.glDisable(Gl.GL_BLEND);

			Gl.glEnable(Gl.GL_DEPTH_TEST);
			Gl.glEnable(Gl.GL_CULL_FACE);
		}

		/// <summary>
		/// Build particle quad.
		/// </summary>
		private static void buildQuadDL(float halfWidth)
		{
			// Any earlier list is deleted first, so resizing does not leak lists. Example:
			// ParticleSize 0.2 gives a half width of 0.1 and a quad 0.2 across, textured corner to
			// corner.
			if(fQuadDL > 0){Gl.glDeleteLists(fQuadDL,1);}
			fQuadDL = 0;

			fQuadDL = Gl.glGenLists(1); 

			Gl.glNewList(fQuadDL,Gl.GL_COMPILE); 

			Gl.glBegin(Gl.GL_QUADS); 

			Gl.glTexCoord2f(0,0);
			Gl.glVertex2f(-halfWidth,-halfWidth); 

			Gl.glTexCoord2f(1,0);
			Gl.glVertex2f(halfWidth,-halfWidth); 

			Gl.glTexCoord2f(1,1);
			Gl.glVertex2f(halfWidth,halfWidth); 

			Gl.glTexCoord2f(0,1);
			Gl.glVertex2f(-halfWidth,halfWidth); 

			Gl.glEnd(); 
			
			Gl.glEndList(); 
		}

		/// <summary>
		/// Draws plane with emitter.
		/// </summary>
		public static void showEmitter()
		{
			// Draws the emission plane as a flat yellow quad sized by the two half sizes, placed
			// at the emitter position.
			Gl.glColor3f(1.0f,1.0f,0.0f);

			Gl.glDisable(Gl.GL_CULL_FACE);

			if(Config.emitterDepthDraw == true)
				Gl.glDisable(Gl.GL_DEPTH_TEST);

			Gl.glPushMatrix();

			Gl.glTranslatef(fEmitter.Position.x,fEmitter.Position.y,fEmitter.Position.z);

			// These rotations orient the local x–z quad from the emitter's yaw and pitch.
			Gl.glRotatef(fEmitter.Yaw+90.0f,0,1,0);
			Gl.glRotatef(-fEmitter.Pitch-90.0f,1,0,0);

			Gl.glBegin(Gl.GL_QUADS);
				
			Gl.glVertex3f(-fEmitter.EmissionPlaneHalfSizeX,0,-fEmitter.EmissionPlaneHalfSizeY);
			Gl.glVertex3f(+fEmitter.EmissionPlaneHalfSizeX,0,-fEmitter.EmissionPlaneHalfSizeY);
			Gl.glVertex3f(+fEmitter.EmissionPlaneHalfSizeX,0,+fEmitter.EmissionPlaneHalfSizeY);
			Gl.glVertex3f(-fEmitter.EmissionPlaneHalfSizeX,0,+fEmitter.EmissionPlaneHalfSizeY);

			Gl.glEnd();

			Gl.glPopMatrix();

			// Depth test is switched back on only if it was switched off above, while culling and
			// white colour are always restored.
			if(Config.emitterDepthDraw == true)
				Gl.glEnable(Gl.GL_DEPTH_TEST);

			Gl.glEnable(Gl.GL_CULL_FACE);
			Gl.glColor3f(1,1,1);
		}

		/// <summary>
		/// Show maximum list count
		/// </summary>
		public static int MaxParticles
		{
			// Reads the emitter's current MaxParticles.
			get{return fEmitter.MaxParticles;}
		}

		/// <summary>
		/// Returns the position of the first used particle in array order. This may be a done
		/// particle resting on the receiver.
		/// </summary>
		public static bool getActiveParticlePos(out Vertex3f res)
		{
			res = new Vertex3f(0,0,0);

			// Returns false whenever nothing is moving, even if done particles are still in use.
			if(CurrentParticles == 0)
				return false;

			for(int i=0;i<fParticles.Length;i++)
			{
				if(fParticles[i].IsUsed)
				{
					res.init(fParticles[i].Position);					
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Fills a grey RGB image, 3 bytes per pixel, rows in order, at index 3*(j*u+i). A 1×1
		/// pattern becomes a single white pixel.
		/// </summary>
		public static void buildEmitterPattern_Exp(out byte[] ar,int width,int height,Vertex3f color,float exp,float xAngle,float yAngle)
		{
			int u = width;
			int v = height;

			ar = new byte[3*u*v];
			for(int i=0;i<ar.Length;i++){ar[i]=0;}

			if(u == 1 && v == 1)
			{
				ar[0] = ar[1] = ar[2] = 255;
				return;
			}
			
			float maxR;
			
			if(u > v)
				maxR = u/2.0f;
			else
				maxR = v/2.0f;

			int xC = u/2; //center
			int yC = v/2; //center

			float tX,tY;
			float r;
			float v1;
			float diff;

			int pos;

			for(int i=0;i<u;i++)
			{
				for(int j=0;j<v;j++)
				{
					tX = xC - i;
					tY = yC - j;

					r = (float)Math.Sqrt(tX*tX + tY*tY);

					// This simplifies to r/maxR. The value is then color.x minus that ratio raised
					// to exp, so it is brightest at the centre.
					v1 = 1.0f - (maxR-r)/maxR;					

					diff = (float)Math.Pow(v1,exp);
    				
					v1 = color.x - diff ;

					pos = 3*j*u + 3*i;

					// Example: 5×5 pattern, exp 2, color.x 1, so maxR is 2.5. The centre gives 1 →
					// 255. Pixel (0,2) has r = 2, giving 0.8² = 0.64 and 1 − 0.64 = 0.36 → 92. A
					// corner gives a negative value before the byte conversion.
					ar[pos] = ar[pos+1] = ar[pos+2] = PtMath.clampToByte(Math.Round(v1*255.0f));
				}
			}

			// The image is stretched so its brightest byte becomes 255. An all-zero image is left
			// unchanged.
			float maxV = 0.0f;

			for(int i=0;i<ar.Length;i+=3)
			{
				if(ar[i] > maxV)
					maxV = ar[i];
			}

			float stretch = 1.0f;

			if(maxV > 0.0f)
				stretch = 255.0f/maxV;

			float rr;

			for(int i=0;i<ar.Length;i+=3)
			{
				rr = ar[i] * stretch;

				ar[i] = PtMath.clampToByte(Math.Round(rr));
				ar[i+1] = ar[i+2] = ar[i];
			}
		}

		public static void buildEmitterPattern_Cos(out byte[] ar,int width,int height,Vertex3f color,float m,float A,float xAngle,float yAngle,float xCalcAngle,float yCalcAngle)
		{
			// Intensity is A × cos(angleX) × cos(angleY), with angles in degrees. They grow
			// linearly from the centre pixel and are limited to ±90.
			int u = width;
			int v = height;

			ar = new byte[3*u*v];
			for(int i=0;i<ar.Length;i++){ar[i]=0;}

			if(u == 1 && v == 1)
			{
				ar[0] = ar[1] = ar[2] = 255;
				return;
			}
			
			int centerX = u/2; //center
			int centerY = v/2; //center

			int pos;

			float angleX;
			float angleY;
			float y;

			// The loops run over the u by v pixels around the centre: -centerX to centerX for odd
			// sizes, -centerX to centerX-1 for even ones.
			for(int i=-centerX;i<u-centerX;i++)
			{
				for(int j=-centerY;j<v-centerY;j++)
				{
					// Example: width 5, so centerX is 2, with m 1, xCalcAngle 60 and A 1. Columns
					// -2 to 2 give -60, -30, 0, 30 and 60 degrees, so the centre row reads 128,
					// 221, 255, 221, 128.
					angleX = (float)i/centerX;
					angleY = (float)j/centerY;

					angleX = m*angleX*xCalcAngle;
					angleY= m*angleY*yCalcAngle;

					//clamp angles

					angleX = PtMath.clamp(angleX,-90.0f,90.0f);
					angleY = PtMath.clamp(angleY,-90.0f,90.0f);

					//calc intensity

					y = A*(float)Math.Cos(PtMath.degToRad(angleX))*(float)Math.Cos(PtMath.degToRad(angleY));

					// Shifts the centred indices back to pixel indices, 3 bytes per pixel, rows in
					// order.
					pos = 3*(j+centerY)*u + 3*(i+centerX);

					ar[pos] = ar[pos+1] = ar[pos+2] = PtMath.clampToByte(Math.Round(y*255.0f));
				}
			}
		}
	}
}
