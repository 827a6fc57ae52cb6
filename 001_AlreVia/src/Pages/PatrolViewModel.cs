/*
 * Holds the state a patrol page binds to: the mode, the selected segments and sub-selections,
 * points, rank and the running patrol timer. Each setter stores its field and raises
 * PropertyChanged for itself and for each read-only flag or text computed from it. This lets bound
 * views refresh derived values that have no setters of their own. The derived strings are rebuilt
 * on every read and never cached. The timer text depends on StartTime and CurrentTime, so the
 * display advances only as those values are set.
 */
using System;
using System.ComponentModel;

namespace AlreVia.Pages
{
    public class PatrolViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check means nothing happens while no view has subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        bool patrolMode = false;
        /// <summary> パトロールモード </summary>
        public bool PatrolMode
        {
            get
            {
                return patrolMode;
            }
            set
            {
                patrolMode = value;
                OnPropertyChanged(nameof(PatrolMode));
                // NormalMode has no field of its own, so it must be announced here or bound views
                // would keep its old value.
                OnPropertyChanged(nameof(NormalMode));
            }
        }

        /// <summary> 通常モード </summary>
        public bool NormalMode
        {
            get
            {
                return !patrolMode;
            }
        }

        int selectedPatrolSegment = 0;
        /// <summary> パトロールページ上部セグメント </summary>
        public int SelectedPatrolSegment
        {
            get
            {
                return selectedPatrolSegment;
            }
            set
            {
                selectedPatrolSegment = value;
                OnPropertyChanged(nameof(SelectedPatrolSegment));
            }
        }

        /// <summary> ポイント </summary>
        int myPoint;
        public int MyPoint
        {
            get
            {
                return myPoint;
            }
            set
            {
                myPoint = value;
                OnPropertyChanged(nameof(MyPoint));
                // MyTotalTime is computed from myPoint, so it is announced alongside.
                OnPropertyChanged(nameof(MyTotalTime));
            }
        }
        /// <summary> 実績：パトロール総時間 </summary>
        public string MyTotalTime
        {
            get
            {
                string strH = "0";
                string strM = "00";

                // myPoint is read as minutes. 125 gives hours 2 and minutes 5, shown as 2時間05分.
                // Below 60, such as 45, the hours stay "0" and the result is 0時間45分.
                if (myPoint / 60 >= 1)
                {
                    strH = (myPoint / 60).ToString();
                    strM = (myPoint % 60).ToString("00");
                }
                else
                {
                    strM = myPoint.ToString("00");
                }

                return strH + "時間" + strM +"分";
            }
        }

        /// <summary> 順位 </summary>
        int myRank;
        public int MyRank
        {
            get
            {
                return myRank;
            }
            set
            {
                myRank = value;
                OnPropertyChanged(nameof(MyRank));
                OnPropertyChanged(nameof(MyRankText));
            }
        }
        public string MyRankText
        {
            get
            {
                // Zero is treated as having no rank and is shown as a dash.
                if (myRank != 0)
                    return myRank.ToString();

                return "-";
            }
        }

        /// <summary> パトロールのスタート時間 </summary>
        private DateTime startTime;
        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
                OnPropertyChanged(nameof(StartTime));
                OnPropertyChanged(nameof(PatrolTimerText));
            }
        }

        /// <summary> 現在の時刻 </summary>
        DateTime currentTime;
        public DateTime CurrentTime
        {
            get
            {
                return currentTime;
            }
            set
            {
                currentTime = value;
                OnPropertyChanged(nameof(CurrentTime));
                OnPropertyChanged(nameof(PatrolTimerText));
            }
        }

        /// <summary> 現在のパトロールタイマー </summary>
        public string PatrolTimerText
        {
            get
            {
                // With both DateTime values left at their defaults the span is zero and the text
                // reads 0 hours.
                var timespan = CurrentTime - StartTime;

                // Hours come from floored TotalHours, so spans past a day keep counting hours: 26h
                // 3m 9s gives 26 rather than 2. Minutes and seconds are the span's components and
                // are not zero-padded.
                return string.Format("{0}時間 {1}分 {2}秒",
                    Math.Floor(timespan.TotalHours).ToString("##0"), timespan.Minutes, timespan.Seconds);
            }
        }

        /// <summary> タイマー更新 </summary>
        public void OnTimerTick()
        {
            // This only re-raises the notification. The text differs only if StartTime or
            // CurrentTime changed beforehand.
            OnPropertyChanged(nameof(PatrolTimerText));
        }


        /// <summary> 選択されているセグメント </summary>
        int selectedSegment;
        public int SelectedSegment
        {
            get
            {
                return selectedSegment;
            }
            set
            {
                selectedSegment = value;
                OnPropertyChanged(nameof(SelectedSegment));
                // Both flags are derived from selectedSegment, so both are raised on every change.
                OnPropertyChanged(nameof(IsSelectedActivities));
                OnPropertyChanged(nameof(IsSelectedIncidents));
            }
        }

        /// <summary> 事件が選択されているかどうか </summary>
        public bool IsSelectedIncidents
        {
            // Segment 0 means incidents and 1 means activities. Any other value leaves both flags
            // false.
            get { return SelectedSegment == 0; }
        }

        /// <summary> 活動が選択されているかどうか </summary>
        public bool IsSelectedActivities
        {
            get { return selectedSegment == 1; }
        }

        /// <summary> 選択されているセグメントの中身 </summary>
        int selectedIncidents = 1;
        public int SelectedIncidents
        {
            get
            {
                return selectedIncidents;
            }
            set
            {
                selectedIncidents = value;
                OnPropertyChanged(nameof(SelectedIncidents));
                OnPropertyChanged(nameof(IncidentTypeText));
            }
        }
        public string IncidentTypeText
        {
            get
            {
                // The field starts at 1, so the first label shows by default. Values outside 1 to
                // 4 yield an empty string.
                switch (selectedIncidents)
                {
                    case 1:
                        return "直近1ヶ月間の子供に対する事案 表示中";
                    case 2:
                        return "直近1ヶ月間の女性に対する事案 表示中";
                    case 3:
                        return "本日のアポ電情報 表示中";
                    case 4:
                        return "直近1ヶ月間のその他事件 表示中";
                }

                return "";
            }
        }


        /// <summary> 選択されているセグメントの中身 </summary>
        int selectedActivity = 1;
        public int SelectedActivity
        {
            get
            {
                return selectedActivity;
            }
            set
            {
                selectedActivity = value;
                // No derived text depends on this value, so only its own name is raised.
                OnPropertyChanged(nameof(SelectedActivity));
            }
        }
    }
}
