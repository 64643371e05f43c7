/*
 * Moves a Sharpnado TaskLoaderNotifier through its loading, empty, result and error states while
 * awaiting a task whose result derives from Simple. Both PerformRefresh overloads follow the same
 * steps. The second also stores the result on the loader and returns an error result instead of
 * null when the task throws. CopySimple carries Simple's status fields into another Simple type.
 */
using TeltaLor.Domain.Models;
using Sharpnado.TaskLoaderView;
using System;
using System.Threading.Tasks;

namespace TeltaLor.Utils
{
    public static class Extensions
    {
        /// <summary>
        /// Returns null when the task yields null or throws; the loader's Result is never set here.
        /// </summary>
        public static async Task<TResult> PerformRefresh<TLoaderType, TResult>(this TaskLoaderNotifier<TLoaderType> loader, Task<TResult> refresh)
            where TResult : Simple
        {
            try
            {
                loader.Reset();
                loader.ShowLoader = true;

                var result = await refresh;
                // A null result counts as empty, not as an error.
                if (result == null)
                {
                    loader.ShowEmptyState = true;
                    return null;
                }

                if (result.Success)
                {
                    loader.ShowResult = true;
                }
                else
                {
                    // An unsuccessful result is turned into an exception built from its Message,
                    // so the loader can show it.
                    loader.Error = new Exception(result.Message);
                    loader.ShowError = true;
                }

                return result;
            }
            catch (Exception e)
            {
                loader.Error = e;
                loader.ShowError = true;
                return null;
            }
            finally
            {
                // Runs on every path, including exceptions, so the spinner is always cleared.
                loader.ShowLoader = false;
            }
        }

        public static async Task<TResult> PerformRefresh<TResult>(this TaskLoaderNotifier<TResult> loader, Task<TResult> refresh)
            where TResult : Simple, new()
        {
            try
            {
                loader.Reset();
                loader.ShowLoader = true;

                var result = await refresh;
                if (result == null)
                {
                    loader.ShowEmptyState = true;
                    // A null result still returns null here; only the exception path builds a
                    // replacement.
                    return null;
                }

                if (result.Success)
                {
                    loader.Result = result;
                    loader.ShowResult = true;
                }
                else
                {
                    loader.Error = new Exception(result.Message);
                    loader.ShowError = true;
                }

                return result;
            }
            catch (Exception e)
            {
                loader.Error = e;
                loader.ShowError = true;

                // Null result seems to cause problems so we're returning an error state result.
                return new TResult { Success = false, Message = e.Message };
            }
            finally
            {
                loader.ShowLoader = false;
            }
        }

        /// <summary>
        /// Only Message and Success are copied; every other member of the new TResult keeps its
        /// default.
        /// </summary>
        public static TResult CopySimple<TResult>(this Simple source)
            where TResult : Simple, new ()
        {
            var simple = new TResult();
            simple.Message = source.Message;
            simple.Success = source.Success;

            return simple;
        }
    }
}
