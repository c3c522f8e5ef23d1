/*
 * Switches the background music each time this object is enabled, based on the configured
 * cutscene. Nine cutscene values call ChangeMusic2: Zniszczenie_TIS gives M2_SPACE,
 * Pierwsze_zajęcie_Banku gives M3_SPACE, Fibonacci_Wybór_Moralny gives M4_SPACE,
 * Drug_Dealers_Wybór_Moralny gives M5_SPACE, Dotarcie_do_Black_Clinic gives M6_SPACE,
 * The_Heretic_I_Wybór_Moralny also gives M4_SPACE, Śmierć_Shereen_Wybór_Moralny gives M7_SPACE,
 * Rozmowa_Falina_z_Prophetem_2 gives M8_SPACE and Hakowanie_mózgu_Rizena gives M9_SPACE. Every
 * other value leaves the music unchanged.
 */
using UnityEngine;

namespace Cult
{
    public class CutscenAudioTrigger:MonoBehaviour
    {
        [SerializeField] ECutscen _cutscene;

        /// <summary>
        /// The switch runs in OnEnable, so disabling and re-enabling this object plays the change
        /// again.
        /// </summary>
        private void OnEnable()
        {
            switch (_cutscene)
            {
                case ECutscen.Spotkanie_z_Falinem_i_Shereen:
                    break;
                case ECutscen.Zniszczenie_TIS:
                    AudioController.ChangeMusic2(EMusic.M2_SPACE);
                    break;
                case ECutscen.Przemiana_Eliona:
                    break;
                case ECutscen.IntroM2:
                    break;
                case ECutscen.Pierwsze_zajęcie_Banku:
                    AudioController.ChangeMusic2(EMusic.M3_SPACE);
                    break;
                case ECutscen.Rozmowa_z_Phreakiem:
                    break;
                case ECutscen.Rozmowa_Rizena_z_robotem:
                    break;
                case ECutscen.IntroM3:
                    break;
                case ECutscen.Fibonacci_Wybór_Moralny:
                    AudioController.ChangeMusic2(EMusic.M4_SPACE);
                    break;
                case ECutscen.IntroM4:
                    break;
                case ECutscen.Drug_Dealers_Wybór_Moralny:
                    AudioController.ChangeMusic2(EMusic.M5_SPACE);
                    break;
                case ECutscen.Zamach_na_Eliona:
                    break;
                case ECutscen.IntroM5:
                    break;
                case ECutscen.Dotarcie_do_Black_Clinic:
                    AudioController.ChangeMusic2(EMusic.M6_SPACE);
                    break;
                case ECutscen.Martwy_Ikar_i_rozmowa_z_Rizenem:
                    break;
                case ECutscen.IntroM6:
                    break;
                case ECutscen.The_Heretic_I_Wybór_Moralny:
                    AudioController.ChangeMusic2(EMusic.M4_SPACE);
                    break;
                case ECutscen.The_Heretic_II_Wybór_Moralny:
                    break;
                case ECutscen.IntroM7:
                    break;
                case ECutscen.Wybór_Shereen_Wybór_Moralny:
                    break;
                case ECutscen.Śmierć_Shereen_Wybór_Moralny:
                    AudioController.ChangeMusic2(EMusic.M7_SPACE);
                    break;
                case ECutscen.IntroM8:
                    break;
                case ECutscen.Rozmowa_Falina_z_Prophetem_1:
                    break;
                case ECutscen.Rozmowa_Falina_z_Prophetem_2:
                    AudioController.ChangeMusic2(EMusic.M8_SPACE);
                    break;
                case ECutscen.Rozmowa_Falina_z_Prophetem_3:
                    break;
                case ECutscen.IntroM9:
                    break;
                case ECutscen.Hakowanie_mózgu_Rizena:
                    AudioController.ChangeMusic2(EMusic.M9_SPACE);
                    break;
                case ECutscen.Outro:
                    break;
                default:
                    break;
            }
        }
    }
}
