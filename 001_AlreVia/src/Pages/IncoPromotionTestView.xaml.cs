using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AiForms.Effects;
using AlreVia.Http;
using AlreVia.IncoPoint;
using AlreVia.Items;
using AlreVia.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncoPromotionTestView : ContentView
    {
        /// <summary>
        /// The question view now on screen. A new one is built for each question, and its
        /// completion event is wired to NextAnimation.
        /// </summary>
        IncoQuestionView NexView;

        /// <summary>
        /// Raised once, when the first question appears. The value returned by
        /// Controller.UseChecket() is passed as the sender.
        /// </summary>
        public event EventHandler Handle_UsePoint = (a, b) => { };

        /// <summary>
        /// Raised after the popup closes at the end of the test. The sender is the
        /// IncoResultTestView, whose IsSuccess holds the outcome.
        /// </summary>
        public event EventHandler Handle_LevelUP = (a, b) => { };

        /// <summary>
        /// One-based number of the next question to show. When it reaches 6, five questions have
        /// been answered and the result is evaluated instead.
        /// </summary>
        int Count = 1;

        /// <summary>
        /// One entry per answered question, true when the chosen answer matched the quiz's Answer.
        /// </summary>
        List<bool> IsResults = new List<bool>();

        public bool DescriptionVisible
        {
            get { return (bool)GetValue(DescriptionVisibleProperty); }
            set { SetValue(DescriptionVisibleProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so the description stays visible until the first question starts.
        /// </summary>
        public static readonly BindableProperty DescriptionVisibleProperty =
            BindableProperty.Create(nameof(DescriptionVisible), typeof(bool), typeof(IncoPromotionTestView), true);

        public List<Quiz> Quizzes { get; set; }
        List<Quiz> SeletedQuizzes { get; set; }

        IncoStatus CurrentLevelStatus { get; set; }
        IncoStatus NextLevelStatus { get; set; }

        public IncoPromotionTestView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Downloads the quiz JSON and, if it deserializes, stores it in Quizzes and swaps Body in
        /// on the main thread in place of the loading view. On failure it returns false and the
        /// loading view stays.
        /// </summary>
        public async Task<bool> LoadingAsync()
        {
            await Task.Delay(0);
            var result = WebRequest.DeserializeObject<List<Quiz>>(await WebRequest.GetAsync(
                WebRequest.GetUrl("json/inco_quiz_and_explanation.json", false)), out List<Quiz> quizzes);
            if (result)
            {
                Quizzes = quizzes;
                Device.BeginInvokeOnMainThread(() => Content = Body);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the current and next ranks and sets both labels from RequiedPoint. The enabled
        /// start button appears only when Point is at least RequiedPoint: for example, Point 80
        /// with RequiedPoint 100 shows the disabled button instead. The content then shows a
        /// loading view until LoadingAsync replaces it.
        /// </summary>
        public IncoPromotionTestView(IncoStatus currentLevelStatus, IncoStatus nextLevelStatus)
        {
            InitializeComponent();

            NowImage.Source = currentLevelStatus.RankImage;
            NowtLabel.Text = "「 " + currentLevelStatus.RankName + "」";
            NextImage.Source = nextLevelStatus.RankImage;
            NextLabel.Text = "「 " + nextLevelStatus.RankName + "」";

            CurrentLevelStatus = currentLevelStatus;
            NextLevelStatus = nextLevelStatus;
            NextLevelUpLabel.Text = string.Format("{0}ptを使用して挑戦する", currentLevelStatus.RequiedPoint);
            DisableLevelUpLabel.Text = string.Format("{0}pt貯まると挑戦できます", currentLevelStatus.RequiedPoint);

            if (currentLevelStatus.Point < currentLevelStatus.RequiedPoint)
            {
                NextLevelUpButonn.IsVisible = false;
                DisableLevelUpButonn.IsVisible = true;
            }
            else
            {
                NextLevelUpButonn.IsVisible = true;
                DisableLevelUpButonn.IsVisible = false;
            }

            Content = new LoadingView("");
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Builds the question set. Non-"scam" quizzes are filtered by grade from the next level: C
        /// up to level 4, B for 5 to 7, A for 8 to 11. Four of them are picked, followed by one
        /// "scam" quiz as the fifth. For a next level above 11, the whole Quizzes list is returned
        /// unfiltered.
        /// </summary>
        List<Quiz> ChoiseIncoQuiz()
        {
            var scams = Quizzes.Where(t => t.Category == "scam").ToList();
            var quizzes = Quizzes.Where(t => t.Category != "scam").ToList();

            if (NextLevelStatus.Level <= 4)
            {
                quizzes = quizzes.Where(t => t.Level == "C").ToList();
            }
            else if (NextLevelStatus.Level <= 7)
            {
                quizzes = quizzes.Where(t => t.Level == "B").ToList();
            }
            else if (NextLevelStatus.Level <= 11)
            {
                quizzes = quizzes.Where(t => t.Level == "A").ToList();
            }
            else
            {
                return Quizzes;
            }


            List<Quiz> selectedQuizzes = new List<Quiz>();
            for (int i = 0; i < 5; i++)
            {
                var random = new System.Random((int)DateTime.Now.ToFileTimeUtc());

                // On the fifth pass, a "scam" quiz is added instead of a graded one, ending the
                // loop.
                if (i == 4)
                {
                    selectedQuizzes.Add(scams[random.Next(scams.Count)]);
                    break;
                }

                var quiz = quizzes[random.Next(quizzes.Count)];
                // Removing each pick from the working list keeps the four graded quizzes distinct.
                quizzes.Remove(quiz);
                selectedQuizzes.Add(quiz);
            }

            return selectedQuizzes;
        }

        /// <summary>
        /// Drives the sequence of the test. It handles the start button and, through each
        /// explanation's Handle_Next, every later step, so the flow runs question, result icon,
        /// explanation, and repeats. Each call hides the description and buttons and stops the
        /// popup from closing on a back press or a background tap. It also builds the question set
        /// the first time it runs.
        /// </summary>
        void Handle_Clicked_Next(object sender, EventArgs e)
        {
            DescriptionVisible = NextLevelUpButonn.IsVisible = DisableLevelUpButonn.IsVisible = false;
            BodyScroll.IsVisible = true;

            if (Parent is TestPopUpPage page)
            {
                page.IsBackButtonPress = true;
                page.CloseWhenBackgroundIsClicked = false;
            }

            if (SeletedQuizzes == null)
            {
                SeletedQuizzes = ChoiseIncoQuiz();
            }

            // After the fifth explanation Count is 6, so the result is shown instead of another
            // question.
            if (Count >= 6)
            {
                View_Handle_Event_Complete(null, null);
                return;
            }

            // The next question is drawn at random from the remaining set and removed, so none
            // repeats.
            var random = new System.Random((int)DateTime.Now.ToFileTimeUtc()).Next(SeletedQuizzes.Count);
            var data = SeletedQuizzes[random];
            SeletedQuizzes.Remove(data);

            NexView = new IncoQuestionView(data, Count);
            NexView.Handle_Event_Complete += NextAnimation;

            // The first question replaces the content directly and fires Handle_UsePoint. Later
            // questions first slide the previous view left by its own width, then swap in on the
            // main thread.
            if (Count == 1)
            {
                CloseButton.IsVisible = false;
                BodyScroll.Content = NexView;
                Handle_UsePoint?.Invoke(Controller.UseChecket(), null);
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var target = -BodyScroll.Content.Width;

                    await BodyScroll.Content.TranslateTo(target, 0, 180).ContinueWith((arg) =>
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            BodyScroll.Content.TranslationX = Math.Abs(target);
                            BodyScroll.Content = NexView;
                        });
                    });
                });
            }

            Count++;
        }

        /// <summary>
        /// Runs when a question completes. It turns e.Result into 1 or 0 and records whether that
        /// equals the quiz's Answer. It then shows an icon for right or wrong, fading it in and out
        /// over 700 ms each, and fades in the quiz's explanation.
        /// </summary>
        async void NextAnimation(object sender, IncoAnswerArgs e)
        {
            var resultInt = e.Result ? 1 : 0;

            var view = new IncoQuestionResultView
            {
                Icon = "inco_test_answer_" + ((resultInt == e.Quiz.Answer) ? "1" : "0"),
                Opacity = 0,
            };

            view.Handle_Next_Explanation += View_Handle_Next_Explanation;
            IsResults.Add(resultInt == e.Quiz.Answer);

            try
            {
                await BodyScroll.Content.FadeTo(0, 100);
                BodyScroll.Content = view;
                await view.FadeTo(1, 700);
                await view.FadeTo(0, 700);

                var explanation = new IncoExplanationView
                {
                    ExplationText = e.Quiz.Explanation,
                };

                // After question 5, the explanation's button text changes because the next step is
                // the result.
                if (e.QuestionNum == 5)
                {
                    explanation.ButtonText = "結果をみる";
                }

                explanation.Handle_Next += Handle_Clicked_Next;
                explanation.Opacity = 0;
                BodyScroll.Content = explanation;
                await explanation.FadeTo(1, 750);
            }
            catch { }
        }

        /// <summary>
        /// Replaces the content with a new IncoExplanationView that has no text set.
        /// </summary>
        void View_Handle_Next_Explanation(object sender, IncoAnswerArgs e)
        {
            BodyScroll.Content = new IncoExplanationView();
        }

        /// <summary>
        /// The test passes only when all five recorded answers are true; with four correct,
        /// IsSuccess is false.
        /// </summary>
        void View_Handle_Event_Complete(object sender, EventArgs e)
        {
            var resultView = new IncoResultTestView(NextLevelStatus);
            resultView.IsSuccess = IsResults.Where(t => t.Equals(true)).Count() == 5;
            SuccessView_Handle_Clicked_Complete(resultView, e);
        }

        /// <summary>
        /// Closes the popup first, then raises Handle_LevelUP with the result view as the sender.
        /// </summary>
        void SuccessView_Handle_Clicked_Complete(object sender, EventArgs e)
        {
            Navigation.PopPopupAsync();
            Handle_LevelUP?.Invoke(sender, e);
        }
    }
}
