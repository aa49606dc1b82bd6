/*
 * Sounds the alarm with the system beep; no sound file ships with the program.
 */
using System;

namespace EVElution.Controllers
{
    public class AudioController
    {
        public void PlayAlarmSound()
        {
            Console.Beep();
        }
    }
}
