/*
 * Event data for one answered quiz question: a Boolean result, the quiz and the question number.
 */
using AlreVia.Items;
using System;

namespace AlreVia.Pages
{
    public class IncoAnswerArgs:EventArgs
    {
        /// <summary>
        /// The private setters mean the constructor alone sets these values.
        /// </summary>
        public Boolean Result { get; private set; }
        public Quiz Quiz { get; private set; }
        public int QuestionNum { get; private set; }

        public IncoAnswerArgs(Boolean result, Quiz quiz, int questionnum)
        {
            Result = result;
            Quiz = quiz;
            QuestionNum = questionnum;
        }

    }
}
