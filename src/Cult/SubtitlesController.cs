/*
 * Shows timed, translated subtitle lines in a UI Text component. StartSubtitles converts the
 * serialized time strings of subtitlesTimes into seconds and resets playback. Update then advances
 * an unscaled timer each frame and walks the converted list in order, writing each translated line
 * when its start time is reached and clearing it when its end time passes. The converted list and
 * subtitlesTimes share indices, so _actualIndex selects both the times and the subtitle code.
 * Nothing happens until StartSubtitles has been called.
 */
namespace Cult
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class SubtitlesController : MonoBehaviour
    {
        public List<Subtitles> subtitlesTimes = new List<Subtitles>();

        private float _timer = 0;
        private List<SubtitleTimesDouble> _times;
        private bool _startedAlready;
        private Text _textField;
        private SubtitleTimesDouble _actualSubtitle;
        private int _actualIndex = 0;
        private bool _end;
        private bool _subtitlesEnabled;

        /// <summary>
        /// Must run before Update does anything, since it sets _subtitlesEnabled and caches the
        /// Text. It also reads the first converted entry at once, so subtitlesTimes needs at least
        /// one entry. Calling it again restarts from the first line.
        /// </summary>
        internal void StartSubtitles()
        {
            _textField = GetComponent<Text>();
            _subtitlesEnabled = true;
            _end = false;
            _startedAlready = false;

            _times = CreateTimesList();

            _timer = 0f;
            _actualIndex = 0;
            _actualSubtitle = _times[_actualIndex];

            _textField.text = String.Empty;
        }

        private List<SubtitleTimesDouble> CreateTimesList()
        {
            var timesList = new List<SubtitleTimesDouble>();

            foreach (var subtitle in subtitlesTimes)
            {
                SubtitleTimesDouble subtitleTimes = new SubtitleTimesDouble();

                subtitleTimes.startingTime = ConvertToNumbers(subtitle.startingTime);
                subtitleTimes.endingTime = ConvertToNumbers(subtitle.endingTime);

                timesList.Add(subtitleTimes);
            }

            return timesList;
        }

        /// <summary>
        /// Reads fixed character positions 3–4 as minutes, 6–7 as seconds and 9–10 as hundredths;
        /// the first three characters are not read. Example: "00:01:05:50" gives 0.50 + 5 + 60 =
        /// 65.5 seconds.
        /// </summary>
        private double ConvertToNumbers(string timeText)
        {
            var minutesText = timeText.Substring(3, 2);
            var secondsText = timeText.Substring(6, 2);
            var miliSecondsText = timeText.Substring(9, 2);

            var time = System.Convert.ToDouble(miliSecondsText) / 100 + System.Convert.ToDouble(secondsText) + System.Convert.ToDouble(minutesText) * 60;

            return time;
        }

        void Update()
        {
            if (_subtitlesEnabled) {
                // Unscaled time keeps subtitles moving while Time.timeScale is zero.
                _timer += Time.unscaledDeltaTime;


                if (!_end)
                {
                    // _startedAlready limits the translation lookup to once per line.
                    if (!_startedAlready && _timer >= _actualSubtitle.startingTime)
                    {
                        _startedAlready = true;
                        _textField.text = GameFlowController.i.translationTool.GetText(subtitlesTimes[_actualIndex].subtitleCode);
                    }

                    // If one frame passes both the start and end times, the line is written and
                    // cleared in that same frame.
                    if (_timer >= _actualSubtitle.endingTime)
                    {
                        _startedAlready = false;
                        _textField.text = String.Empty;
                        NextSubtitle();
                    }
                }
            }
        }

        private void NextSubtitle()
        {
            _actualIndex++;

            // Past the last entry, _end stops all further checks, but the timer keeps counting.
            if (_actualIndex >= _times.Count)
            {
                _end = true;
            }
            else
            {
                _actualSubtitle = _times[_actualIndex];
            }
        }

        [Serializable]
        public class Subtitles
        {
            public string startingTime;
            public string endingTime;
            public string subtitleCode;
        }

        public class SubtitleTimesDouble
        {
            public double startingTime;
            public double endingTime;
        }
    }
}
