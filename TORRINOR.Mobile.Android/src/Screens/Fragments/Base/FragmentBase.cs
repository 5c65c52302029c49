/*
 * Adds two helpers to support-library fragments that work through the fragment's FragmentManager.
 * One finds an existing fragment by type and optional predicate. The other swaps a fragment into a
 * placeholder with custom animations and a back-stack entry.
 */
using Android.Support.V4.App;
using Android.Widget;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using System;
using System.Linq;

namespace TORRINOR.Mobile.Android.Screens.Fragments.Base
{
    public class FragmentBase : Fragment
    {
        /// <summary>
        /// Returns the first managed fragment of type T that satisfies the predicate, or any
        /// fragment of type T when the predicate is null. It returns null when there is no match or
        /// no fragment list.
        /// </summary>
        protected T GetChildFragment<T>(Func<T, bool> predicate = null) where T : Fragment, new()
        {
            var fragments = FragmentManager.Fragments;
            if (fragments == null)
            {
                return null;
            }

            return fragments
                .Where(f => f is T)
                .Select(f => f as T)
                .FirstOrDefault(f => predicate == null || predicate(f));
        }

        protected void ShowFragment(int placeholderId, Fragment fragment, string tag, int animEnter,
            int animExit, int animPopEnter, int animPopExit)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException(nameof(fragment));
            }

            // The back-stack entry is named with fragment.ToString(), and the tag is used to find
            // the fragment later. CommitAllowingStateLoss lets the transaction go through even
            // after the activity has saved its state, where a plain Commit would throw.
            FragmentManager.BeginTransaction()
                .SetCustomAnimations(animEnter, animExit, animPopEnter, animPopExit)
                .AddToBackStack(fragment.ToString())
                .Replace(placeholderId, fragment, tag)
                .CommitAllowingStateLoss();
        }
    }
}
