/*
 * Provides a recursive filter over trees of TreeStruct nodes, written as a lambda that gets its
 * recursion from the fixed-point helper Y instead of naming itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvalor.Application.RWAdmin.Navigation.Model
{
    public static class Extensions
    {
        private delegate Func<A, R> Recursive<A, R>(Recursive<A, R> r);

        private static Func<A, R> Y<A, R>(Func<Func<A, R>, Func<A, R>> f) // Y-Combinator for lambda
        {
            // rec applied to itself hands f a function that rebuilds the same recursion on each
            // call, so f can call itself.
            Recursive<A, R> rec = r => x => f(r(r))(x);
            return rec(rec);
        }

        // Y Combinator for enumerables
        public static IEnumerable<TreeStruct> Traverse(this IEnumerable<TreeStruct> source, Func<TreeStruct, bool> predicate)
        {
            Func<IEnumerable<TreeStruct>, IEnumerable<TreeStruct>> recurse =
                Y<IEnumerable<TreeStruct>, IEnumerable<TreeStruct>>(
                f => items =>
                {
                    // Matches at one level come first, then each item's subtree results in item
                    // order; roots A, B with child A1 give A, B, A1. Children must not be null.
                    var result = new List<TreeStruct>(items.Where(predicate));
                    result.AddRange(items.SelectMany(i => f(i.Children)));
                    return result;
                });

            return recurse(source);
        }
    }
}
