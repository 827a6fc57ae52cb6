/*
 * Bindable model of a rank and its points. Setting Level, RankName or Point raises change
 * notifications for the computed properties that read them, so bound views refresh. GetList
 * supplies the eleven rank definitions with their point requirements. The day or night background
 * comes from the clock and is announced only when ChangeBackgroundImage is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Xamarin.Forms;


namespace AlreVia.IncoPoint {
    public class IncoStatus : INotifyPropertyChanged {

        private string houseImage;
  
        public string HouseImage {
            get { return houseImage; }
            set {
                houseImage = value;
                OnPropertyChanged(nameof(HouseImage));
            }
        }

        private string rankImage;

        public string RankImage {
            get { return rankImage; }
            set {
                rankImage = value;
                OnPropertyChanged(nameof(RankImage));
            }
        }

        private int level;

        public int Level {
            get { return level; }
            set {
                level = value;
                // Derived getters are re-read only when a notification names them, so every
                // property computed from Level needs its name raised here.
                OnPropertyChanged(nameof(Level));
                OnPropertyChanged(nameof(IsKeishiSoukan));
                OnPropertyChanged(nameof(IsNormalLevel));

                OnPropertyChanged(nameof(RankLabelLayout));
            }

        }
        private string rankName;

        public string RankName {
            get { return rankName; }
            set {
                rankName = value;
                OnPropertyChanged(nameof(RankName));
                // BindLevel reads RankName, so it is announced together with it.
                OnPropertyChanged(nameof(BindLevel));

            }
        }

        public string BindLevel {
            get {
                // E.g. RankName 巡査 gives 「巡査」の階級に上がりました。
                return "「" + RankName + "」の階級に上がりました。";
            }
        }

        private int point;

        public int Point {
            get {
                return point;
            }
            set {
                point = value;
                OnPropertyChanged(nameof(Point));
                // BindPoint, both exam flags and RequeredMorePoint all read point, so each is
                // announced on every assignment.
                OnPropertyChanged(nameof(BindPoint));
                OnPropertyChanged(nameof(IsAbleToNextExam));
                OnPropertyChanged(nameof(IsUnableToNextExam));
                OnPropertyChanged(nameof(RequeredMorePoint));
            }
        }

        public string BindPoint {
            get {
                return Point.ToString() + "pt";
            }
        }

        public string RequeredMorePoint {
            get {
                // Recomputed on each read. With RequiedPoint 150, point 120 gives "30pt" and point
                // 200 gives "-50pt"; at level 11 the int.MaxValue requirement shows as
                // "2147483647pt" for 0 points.
                var more = RequiedPoint - point;
                return more.ToString() + "pt";
            }
        }

        public bool IsAbleToNextExam {
            get {
                // Reaching RequiedPoint exactly counts, e.g. 100 points at level 1; level 11 and
                // above always give false.
                return point >= RequiedPoint && IsNormalLevel;

            }
        }
        public bool IsUnableToNextExam {
            get {
                // Below level 11, exactly one of the two exam flags is true; from level 11 up,
                // both are false.
                return !IsAbleToNextExam && IsNormalLevel;

            }
        }

        public double Threshold { get; set; }
        public int MaxPoint { get; set; }
        public int RequiedPoint { get; set; }
        public bool IsMorning {
            get {
                // Local time from 06:00 through 17:59 counts as morning, so 18:00 is night.
                var date = DateTime.Now;
                return date.Hour >= 6 && date.Hour < 18;
            }
        }
        public bool IsNight {
            get {
                return !IsMorning;
            }
        }

        public string BackImageSource {
            get {
                // Reads the clock on each call; views see a change only after
                // ChangeBackgroundImage raises notifications.
                if (IsMorning) {
                    return "inco_sun";
                }
                return "inco_night";
            }
        }

        public bool IsKeishiSoukan {
            get {
                // Level 11 is the top entry in GetList; a level above 11 is neither this nor a
                // normal level.
                return Level == 11;
            }
        }

        public bool IsNormalLevel {
            get {
                return Level < 11;
            }
        }

        private LayoutOptions RankLabelLayout {
            get {
                // Left-aligned below level 11, centred otherwise.
                return IsNormalLevel ? LayoutOptions.Start : LayoutOptions.Center;
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName = null) {
            // A null name, the default, tells listeners that every property may have changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void ChangeBackgroundImage() {
            // IsMorning, IsNight and BackImageSource read the clock rather than a field, so bound
            // views pick up a switch between day and night only when this is called.
            OnPropertyChanged(nameof(IsMorning));
            OnPropertyChanged(nameof(IsNight));
            OnPropertyChanged(nameof(BackImageSource));
        }


        public static List<IncoStatus> GetList() {
            // Builds new instances on each call, ordered by Level so that the index is Level - 1.
            // RequiedPoint rises from 100 to 1000, and level 11 uses int.MaxValue, which no int
            // point total can exceed.
            return new List<IncoStatus> {
                new IncoStatus {
                    Level = 1,
                    RankName = "巡査",
                    HouseImage = "incohouse_1",
                    RankImage = "ic_inco_rank1",
                    Threshold = 100,
                    MaxPoint = 100,
                    RequiedPoint = 100,
                },
                new IncoStatus {
                    Level=2,
                    RankName = "巡査長" ,
                    HouseImage = "incohouse_1",
                    RankImage="ic_inco_rank2" ,
                    Threshold=50,
                    MaxPoint=100,
                    RequiedPoint = 150,

                },
                new IncoStatus {
                    Level=3,
                    RankName = "巡査部長",
                    HouseImage = "incohouse_2",
                    RankImage="ic_inco_rank3" ,
                    Threshold=33.3,
                    MaxPoint=100,
                    RequiedPoint = 200,

                },
                new IncoStatus {
                    Level=4,
                    RankName = "警部補",
                    HouseImage = "incohouse_3",
                    RankImage="ic_inco_rank4" ,
                    Threshold=25,
                    MaxPoint=100,
                    RequiedPoint = 300,
                },
                new IncoStatus {
                    Level=5,
                    RankName = "警部",
                    HouseImage = "incohouse_3",
                    RankImage="ic_inco_rank5" ,
                    Threshold=20,
                    MaxPoint=100,
                    RequiedPoint = 500,

                },
                new IncoStatus {
                    Level=6,
                    RankName = "警視",
                    HouseImage = "incohouse_4",
                    RankImage="ic_inco_rank6" ,
                    Threshold=16.6,
                    MaxPoint=100,
                    RequiedPoint = 600,

                },
                new IncoStatus {
                    Level=7,
                    RankName = "警視正",
                    HouseImage = "incohouse_4",
                    RankImage="ic_inco_rank7" ,
                    Threshold=14.2,
                    MaxPoint=100,
                    RequiedPoint = 700,

                },
                new IncoStatus {
                    Level=8,
                    RankName = "警視長",
                    HouseImage = "incohouse_5",
                    RankImage="ic_inco_rank8" ,
                    Threshold=12.5,
                    MaxPoint=100,
                    RequiedPoint = 800,

                },
                new IncoStatus {
                    Level=9,
                    RankName = "警視監",
                    HouseImage = "incohouse_5",
                    RankImage="ic_inco_rank9" ,
                    Threshold=11.1,
                    MaxPoint=100,
                    RequiedPoint = 900,

                },
                new IncoStatus {
                    Level=10,
                    RankName = "副総監",
                    HouseImage = "incohouse_5",
                    RankImage="ic_inco_rank9" ,
                    Threshold=10,
                    MaxPoint=100,
                    RequiedPoint = 1000,

                },
                new IncoStatus {
                    Level=11,
                    RankName = "警視総監",
                    HouseImage = "incohouse_5",
                    RankImage="ic_inco_rank99" ,
                    MaxPoint=100,
                    RequiedPoint = int.MaxValue,
                }
            };

        }
    }
}
