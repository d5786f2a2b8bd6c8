/*
 * PID controller with adjustable gains. Each Update takes an error and a time step, and returns Kp
 * times the error, plus Ki times its running sum, plus Kd times its rate of change.
 */
using System;
using UnityEngine;

namespace DesertWars
{
    [Serializable]
    public class SimplePID
    {
        public float Kp;
        public float Ki;
        public float Kd;

        private float lastError = 0;
        private float P;
        private float I;
        private float D;

        public SimplePID()
        {
            Kp = 1f;
            Ki = 0;
            Kd = 0.1f;
        }

        public SimplePID(float pFactor, float iFactor, float dFactor)
        {
            Kp = pFactor;
            Ki = iFactor;
            Kd = dFactor;
        }

        public void Reset()
        {
            lastError = 0;
        }

        public float Update(float error, float dt)
        {
            P = error;
            I += error * dt;
            // dt must be non-zero, because the derivative term divides by it.
            D = (error - lastError) / dt;
            lastError = error;
            float result = (P * Kp) + (I * Ki) + (D * Kd);
            return result;
        }
    }
}
