/*
 * Holds the public settings of a particle emitter as plain fields, and the constructor gives every
 * field a default. Clone returns an independent deep copy, made by serializing the object into
 * memory and reading it back.
 */
using System;
using Calriren;
using System.Windows.Forms;

namespace WELNONOR
{
    /// <summary>
    /// Clone passes the object through BinaryFormatter, which needs this attribute. The Vertex3f
    /// and Vertex4f field types must be serializable as well, or Clone throws.
    /// </summary>
    [Serializable]
    public class Emitter
    {

        public Vertex3f Position;

        public float ParticleSpeed;
        public float ParticleLifeTime;
        public float EmittsPerSecond;

        public float ParticlesEmitTime;
        public float ParticlesEmitDelay;

        public float EmissionPlaneHalfSizeX;
        public float EmissionPlaneHalfSizeY;
        public float Spread;

        public float Pitch;
        public float Yaw;

        public Vertex4f ParticleStartColor;

        public float ParticleSize;

        public int MaxParticles;


        /// <summary>
        /// Dimension in X
        /// </summary>
        public int SamplesX;
        /// <summary>
        /// Dimension in Y
        /// </summary>
        public int SamplesY;


        /// <summary>
        /// The defaults are one unit for each emission half size, a start color with all four
        /// components at 1, at most 100 particles and a 1 by 1 sample grid.
        /// </summary>
        public Emitter()
        {
            Position = new Vertex3f(0, 0, 0);
            ParticleSpeed = 1;
            ParticleLifeTime = 10;
            EmittsPerSecond = 1;

            ParticlesEmitTime = 1;
            ParticlesEmitDelay = 5;

            EmissionPlaneHalfSizeX = 1;
            EmissionPlaneHalfSizeY = 1;
            Spread = 0;

            Pitch = 0;
            Yaw = 0;

            ParticleStartColor = new Vertex4f(1, 1, 1, 1);


            ParticleSize = 1;

            MaxParticles = 100;

            SamplesX = 1;
            SamplesY = 1;

        }

        /// <summary>
        /// The copy shares no field objects with this emitter, so changing its Position or
        /// ParticleStartColor leaves the original alone. The result is typed object and needs a
        /// cast to Emitter.
        /// </summary>
        public object Clone()
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bFormatter.Serialize(stream, this);
            stream.Position = 0;
            Object copy = bFormatter.Deserialize(stream);
            stream.Close();
            return copy;
        }


    }
}
