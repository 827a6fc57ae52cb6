/*
 * Returns a uniformly chosen element of a sequence, using one static Random per element type.
 */
using System;
using System.Linq;
using System.Collections.Generic;


namespace AlreVia.Extension {

        public static class EnumerableHelper<E> {

        private static Random r;

        static EnumerableHelper() {

            r = new Random();

        }

        public static T Random<T>(IEnumerable<T> input) {

          // Enumerates the input once for Count and again for ElementAt; an empty sequence makes
          // ElementAt throw.
          return input.ElementAt(r.Next(input.Count()));

        }

    }

    public static class EnumerableExtensions {

        public static T Random<T>(this IEnumerable<T> input) {

            return EnumerableHelper<T>.Random(input);

        }

    }
}
