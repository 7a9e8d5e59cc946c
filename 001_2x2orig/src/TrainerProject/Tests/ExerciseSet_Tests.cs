/*
 * Tests a set of 100 exercise flags and exercises addressed by two operands, and each failed check
 * throws an exception. The base class maps operand pairs to flat indexes and switches rectangular
 * blocks of flags on or off. The tests check the default state, that indexes round-trip, and that
 * a wrapping search for enabled entries finds each one.
 */
using System;

namespace EvnoZo.Tests
{
    class TestBase
    {
        /// <summary>
        /// Zero-based operands 0..9 give flat indexes 0..99, so (3,7) gives 37.
        /// </summary>
        public static int GetExerciseIndex(int a, int b)
        {
            return a * 10 + b;
        }

        /// <summary>
        /// Exercise operands start at 1, so both are shifted down first: an exercise with a=4 and
        /// b=8 maps to 37.
        /// </summary>
        public static int GetExerciseIndex(Exercise exs)
        {
            return GetExerciseIndex(exs.a - 1, exs.b - 1);
        }

        /// <summary>
        /// The ranges are half-open, so aMax and bMax themselves are never touched.
        /// </summary>
        public static void EnableExsRange(ExerciseSet exsSet, int aMin, int aMax, int bMin, int bMax, bool enable)
        {
            for (int a = aMin; a < aMax; a++)
            {
                for (int b = bMin; b < bMax; b++)
                {
                    int index = GetExerciseIndex(a, b);
                    exsSet.IsEnabled[index] = enable;
                }
            }
        }


    }

    class ExerciseSetTests : TestBase
    {

        void TestExsIndexRolling(int aMin, int aMax, int bMin, int bMax, int startSearchIndex)
        {
            ExerciseSet exsSet = new ExerciseSet();

            // Clears all 100 flags so that only the block enabled next is set.
            EnableExsRange(exsSet, 0, 10, 0, 10, false);
            EnableExsRange(exsSet, aMin, aMax, bMin, bMax, true);
            // For (6,10,5,10) this is 4 rows by 5 columns, or 20 entries: indexes 65-69, 75-79,
            // 85-89 and 95-99.
            int expectedQty = (aMax - aMin) * (bMax - bMin);

            int qty = 0;

            int lastIndex = -1;
            bool rolled = false;
            int curSearchIndex = startSearchIndex;
            // The loop ends once the search has wrapped past the end and reached an index at or
            // after the start again, so each enabled entry should be counted once.
            for (; ; )
            {
                int curIndex = exsSet.GetNextEnabled(curSearchIndex);
                if (lastIndex > curIndex)
                    rolled = true;
                if (rolled && curIndex >= startSearchIndex)
                {
                    break;  //set is invariant
                }
                qty++;
                lastIndex = curSearchIndex;
                // The next search starts just past the entry that was found.
                curSearchIndex = curIndex + 1;
            }

            if (qty != expectedQty)
            {
                throw new Exception(String.Format("Quantity mismatch : {0} , expected:{1}", qty, expectedQty));
            }
        }



        void TestNewExerciseSet()
        {
            var set = new ExerciseSet();
            int total = set.IsEnabled.Length;
            for (int i = 0; i < total; i++)
            {
                if (!set.IsEnabled[i])
                    throw new Exception("Exercises should be enabled by default");
            }

            for (int a = 0; a < 10; a++)
            {
                for (int b = 0; b < 10; b++)
                {
                    int index = GetExerciseIndex(a, b);
                    set.IsEnabled[index] = true; //not effect, already
                    Exercise exercise = set.Exercises[index];

                    // Each stored exercise must map back to the slot it sits in.
                    int index2 = GetExerciseIndex(exercise);
                    if (index2 != index)
                        throw new Exception("Exercise indexing logic error");
                }

            }
        }

        public void Run()
        {
            TestNewExerciseSet();
            // Both start points, 0 and 40, lie before the enabled block, and both runs must count
            // 20.
            TestExsIndexRolling(6, 10, 5, 10, 0);
            TestExsIndexRolling(6, 10, 5, 10, 40);
        }
    }


}
