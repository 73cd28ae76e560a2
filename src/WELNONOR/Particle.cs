/*
 * Holds the state of one particle: position, direction, color, age, two status flags and a pulse
 * counter. It also keeps a private speed that is divided by a factor n. setSpeed and setN store
 * their inputs and then recompute the cached current speed, which getCurrentSpeed returns. Clone
 * gives a deep copy through binary serialization.
 */
using System;
using Calriren;
using System.Windows.Forms;
using Tao.Platform.Windows;
using System.Drawing;

namespace WELNONOR
{
    [Serializable]
    public class Particle
    {

        public Vertex3f   Position;
        public Vertex3f   Direction;
        public Vertex4f   Color;
        public float  Age;
        public bool IsUsed;
        public bool IsDone;

        /// <summary>
        /// fCurrentN divides fSpeed, and fCurrentSpeed caches fSpeed / fCurrentN. Only calcSpeed
        /// refreshes that cache, so these fields change only through the constructor, setSpeed or
        /// setN, each of which calls it.
        /// </summary>
        private float fCurrentN;
        private float fSpeed;
        private float fCurrentSpeed;

        public int pulseNumber;



        /// <summary>
        /// Starts with speed 10 and n 1, so the cached current speed is 10. The color starts as
        /// (1,0,0,1).
        /// </summary>
        public Particle()
        {
            Position = new Vertex3f(0, 0, 0);
            Direction = new Vertex3f(0, 0, 0);
            Color = new Vertex4f(1,0,0,1);
            Age = 0;
            fSpeed = 10;
            fCurrentN = 1;
            calcSpeed();
            IsUsed = false;
            IsDone = false;
            pulseNumber = 0;
        }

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

        public void setSpeed(float speed, float n)
        {
            fSpeed = speed;
            fCurrentN = n;
            calcSpeed();
        }

        /// <summary>
        /// Changing n alone rescales the current speed: with speed 10, setN(4) gives 2.5. An n of 0
        /// gives float infinity, or NaN if the speed is also 0, rather than an exception.
        /// </summary>
        public void setN(float n)
        {
            fCurrentN = n;
            calcSpeed();
        }

        private void calcSpeed()
        {
            fCurrentSpeed = fSpeed / fCurrentN;
        }


        public float getCurrentSpeed()
        {
            return fCurrentSpeed;
        }

        public float getCurrentN()
        {
            return fCurrentN;
        }



    }
}
