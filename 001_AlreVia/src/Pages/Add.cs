using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    /// <summary>
    /// 화면전환 프로세스 관리
    /// </summary>
    public class NavigateProcessing
    {
        /// <summary>
        /// Set only by RunPossible and cleared only by its timer.
        /// </summary>
        private bool IsProcessing { get; set; }

        /// <summary>
        /// 생성자
        /// </summary>
        public NavigateProcessing() { }

        /// <summary>
        /// 화면전환 동작가능여부 반환
        /// </summary>
        /// <returns>화면전환 가능여부</returns>
        public bool RunPossible()
        {
            //연타 방지 검증
            if (IsProcessing == true)
                return false;

            //동작 처리
            IsProcessing = true;

            // Returning false from the callback makes the timer fire only once, so the flag clears
            // 500 ms after the first accepted call and every call in between returns false.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                IsProcessing = false;
                return false;
            });

            return true;
        }
    }

    /// <summary>
    /// 그룹화된 컬렉션 형식
    /// </summary>
    /// <typeparam name="S"> Key 형식</typeparam>
    /// <typeparam name="T"> Value 형식</typeparam>
    public class ObservableGroupCollection<S, T> : ObservableCollection<T>
    {
        /// <summary>
        /// 그룹화 타입
        /// </summary>
        private readonly string _key;

        /// <summary>
        /// 그룹화 타입 (요약)
        /// </summary>
        private readonly string _shortKey;

        /// <summary>
        /// 확장 속성
        /// </summary>
        private readonly string _exParam;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="group">그룹화 처리된 IGrouping으로 생성</param>
        public ObservableGroupCollection(IGrouping<S, T> group) : base(group)
        {
            _key = group.Key.ToString();
            // An empty key string makes Substring throw.
            _shortKey = _key.Substring(0, 1);
        }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="group">그룹화 처리된 IGrouping으로 생성</param>
        /// <param name="exParam">확장 속성</param>
        public ObservableGroupCollection(IGrouping<S, T> group, string exParam) : base(group)
        {
            _key = group.Key.ToString();
            // An empty key string makes Substring throw.
            _shortKey = _key.Substring(0, 1);
            _exParam = exParam;
        }
        
        /// <summary>
        /// 그룹화 타입
        /// </summary>
        public string Key
        {
            get { return _key; }
        }

        /// <summary>
        /// 그룹화 타입 (요약)
        /// </summary>
        public string ShortKey
        {
            get { return _shortKey; }
        }

        /// <summary>
        /// 확장 속성
        /// </summary>
        public string ExParam
        {
            get { return _exParam; }
        }
    }

    /// <summary>
    /// 그룹화된 컬렉션 형식 (MapToggle용)
    /// </summary>
    /// <typeparam name="S">Key 형식</typeparam>
    /// <typeparam name="T">Value 형식</typeparam>
    public class ObservableToggleGroupCollection<S, T> : ObservableCollection<T>, INotifyPropertyChanged
    {
        /// <summary>
        /// 그룹화 타입
        /// </summary>
        private readonly string _key;

        /// <summary>
        /// 그룹화 타입 (요약)
        /// </summary>
        private readonly string _shortKey;

        #region Toggle 전용
        /// <summary>
        /// 그룹 토글 여부
        /// </summary>
        private readonly bool _isToggleVisible;

        /// <summary>
        /// 그룹 안전 토글 여부
        /// </summary>
        /// <remarks>
        /// 토글 값 변경 충돌 방지
        /// </remarks>
        private bool SafeToggled;

        /// <summary>
        /// 토글 항목 목록
        /// </summary>
        /// <remarks>
        /// 토글 값 변경 시 사용
        /// </remarks>
        private List<MapFilterItems> ToggleItems = new List<MapFilterItems>();

        /// <summary>
        /// 그룹 토글 여부
        /// </summary>
        private bool _isToggle;
        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="group">그룹화 처리된 IGrouping으로 생성</param>
        public ObservableToggleGroupCollection(IGrouping<S, T> group) : base(group)
        {
            _key = group.Key.ToString();
            // An empty key string makes Substring throw; a key of "Abc" gives "A".
            _shortKey = _key.Substring(0, 1);

            #region Toggle 전용
            SafeToggled = true;

            //값 추가
            foreach(T item in group)
            {
                // Every item must be a MapFilterItems; otherwise the cast gives null and the next
                // line throws.
                MapFilterItems thisItem = item as MapFilterItems;
                thisItem.PropertyChanged += this.ToggleItem_PropertyChanged;
                this.ToggleItems.Add(thisItem);
            }
                
            // The group switch shows only with more than two visible items: three gives true, two
            // gives false.
            _isToggleVisible = ToggleItems.Where(x => x.ToggleVisible == true).Count() > 2;
            // An empty group counts as all toggled, since 0 equals 0.
            _isToggle = ToggleItems.Where(x => x.IsToggled == true).Count() == group.Count();

            SafeToggled = false;
            #endregion
        }

        /// <summary>
        /// 그룹화 타입
        /// </summary>
        public string Key
        {
            get { return _key; }
        }

        /// <summary>
        /// 그룹화 타입 (요약)
        /// </summary>
        public string ShortKey
        {
            get { return _shortKey; }
        }

        #region Toggle 전용
        /// <summary>
        /// 그룹 토글 여부
        /// </summary>
        public bool IsToggleVisible
        {
            get
            {
                return _isToggleVisible;
            }
        }

        /// <summary>
        /// 토글 그룹 토글 여부
        /// </summary>
        public bool IsToggle
        {
            get
            {
                return _isToggle;
            }

            set
            {
                // Ignores sets made while the items are being synced, so an echo from a binding
                // cannot start a second pass.
                if (this.SafeToggled == true)
                    return;

                _isToggle = value;
                // Raised before the items are changed.
                OnPropertyChanged("IsToggle");

                // Held true through the loop so that each item's IsToggled change does not make
                // the handler recompute the group state partway through.
                SafeToggled = true;
                foreach(MapFilterItems item in ToggleItems)
                {
                    item.IsToggled = value;
                }
                SafeToggled = false;
            }
        }

        /// <summary>
        /// 지도 목록 토글 그룹 이벤트
        /// </summary>
        /// <param name="sender">객체</param>
        /// <param name="e">이벤트</param>
        private void ToggleItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.SafeToggled == true)
                return;

            if (e.PropertyName == "IsToggled")
            {
                SafeToggled = true;
                // True only when every item is on; one of three off gives false.
                _isToggle = ToggleItems.Where(x => x.IsToggled == true).Count() == ToggleItems.Count();
                OnPropertyChanged("IsToggle");
                SafeToggled = false;
            }
        }
        #endregion

        /// <summary>
        /// 속성 변경 감시
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 속성 변경 감시
        /// </summary>
        /// <param name="propertyName">속성명</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Bindings that go through INotifyPropertyChanged get this event, not the base
            // collection's own property notifications.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
