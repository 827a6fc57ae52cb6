/*
 * Shows one quiz question with a numbered heading and the question text, then reports the choice:
 * each of two click handlers raises Handle_Event_Complete with true or false, the stored quiz and
 * the question number.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncoQuestionView : ContentView
    {
        Items.Quiz Quiz;
        int QuestionNum;
        public event EventHandler<IncoAnswerArgs> Handle_Event_Complete = (a,b) => { };

        public IncoQuestionView(Items.Quiz quiz , int count)
        {
            InitializeComponent();
            Quiz = quiz;
            // For count 3 the heading reads 第3問.
            CountTitle.Text = $"第{count}問";
            QuestionNum = count;
            Title.Text = Quiz.Question;
        }

        void ClickableView_OK_Clicked(object sender, EventArgs e)
        {
            Handle_Event_Complete?.Invoke(this , new IncoAnswerArgs(true , Quiz , QuestionNum));
        }

        void ClickableView_NG_Clicked(object sneder, EventArgs e)
        {
            Handle_Event_Complete?.Invoke(this, new IncoAnswerArgs(false, Quiz, QuestionNum));
        }
    }
}
