/*
 * Wraps one native searcher query handle and exposes its results as managed values. The
 * constructor reads the count, the initial result, the found flag, the model and the per-view
 * format tables once. It stops at the first failing native call and leaves the remaining fields at
 * their defaults. The accessors work per result: each clamps its indices, asks the native layer
 * for a UTF-16 string, copies it and hands the pointer back through the matching release call.
 * Failures inside accessors are thrown, caught, traced and turned into null, empty or false.
 * Dispose releases the handle and zeroes it, and every accessor checks for zero before touching
 * native code.
 */
using System;
using System.Runtime.InteropServices;

namespace RenneNex.MELLETRA.Repository.Torromex
{
	/// <summary>
	/// Class TorromexSearcherQueryResult
	/// </summary>
	public sealed class TorromexSearcherQueryResult : IDisposable
	{
		/// <summary>
		/// Owned native query handle passed to every native call. Dispose releases it and sets it
		/// to IntPtr.Zero, which the accessor guards test before any further native call.
		/// </summary>
		private IntPtr queryHandle;

		/// <summary>
		/// Inititializes a new instance of the <see cref="TorromexSearcherQueryResult"/> class.
		/// </summary>
		/// <param name="queryHandle">The query handle.</param>
		public TorromexSearcherQueryResult(IntPtr queryHandle)
		{
			// Stored before any native read, so Dispose can still release the handle even when the
			// constructor returns early below.
			this.queryHandle = queryHandle;

			TorromexWrapper.TorromexErr torromexErr;

			// The native count is cast to int, and this value bounds every result index clamped by
			// Truncate.
			count = (int)TorromexWrapper.SearcherQueryResultCount(queryHandle, out torromexErr);
			// Each failure check returns without throwing, so the object is still built. For
			// example, a failure when reading the found flag leaves found false, model 0, both
			// view counts 0 and both format arrays null.
			if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
			{
				Trace.Instance.Error("SearcherQueryResultCount failed, handle = " + queryHandle + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
				return;
			}

			initial = (int)TorromexWrapper.SearcherQueryResultInitial(queryHandle, out torromexErr);
			if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
			{
				Trace.Instance.Error("SearcherQueryResultInitial failed, handle = " + queryHandle + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
				return;
			}

			found = TorromexWrapper.SearcherQueryResultFound(queryHandle, out torromexErr);
			if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
			{
				Trace.Instance.Error("SearcherQueryResultFound failed, handle = " + queryHandle + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
				return;
			}

			model = TorromexWrapper.SearcherQueryResultModel(queryHandle, out torromexErr);
			if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
			{
				Trace.Instance.Error("SearcherQueryResultModel failed, handle = " + queryHandle + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
				return;
			}

			headwordViewCount = TorromexWrapper.SearcherQueryHeadwordViewCount(queryHandle, out torromexErr);
			if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
			{
				Trace.Instance.Error("SearcherQueryHeadwordViewCount failed, handle = " + queryHandle + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
				return;
			}

			if (0 < headwordViewCount)
			{
				// The format arrays stay null when the count is zero. HeadwordViewFormat and
				// ArticleViewFormat then report plain text.
				this.headwordViewFormat = new int[headwordViewCount];

				// If one format read fails, the method returns with later slots still 0. The
				// article view count is then never read and stays 0.
				for (uint i = 0; i < headwordViewCount; i++)
				{
					this.headwordViewFormat[i] = TorromexWrapper.SearcherQueryHeadwordViewFormat(queryHandle, i, out torromexErr);
					if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
					{
						Trace.Instance.Error("SearcherQueryHeadwordViewFormat failed, handle = " + queryHandle + ", view = " + i + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
						return;
					}
				}
			}

			articleViewCount = TorromexWrapper.SearcherQueryArticleViewCount(queryHandle, out torromexErr);
			if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
			{
				Trace.Instance.Error("SearcherQueryArticleViewCount failed, handle = " + queryHandle + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
				return;
			}

			if (0 < articleViewCount)
			{
				this.articleViewFormat = new int[articleViewCount];

				for (uint i = 0; i < articleViewCount; i++)
				{
					this.articleViewFormat[i] = TorromexWrapper.SearcherQueryArticleViewFormat(queryHandle, i, out torromexErr);
					if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
					{
						Trace.Instance.Error("SearcherQueryArticleViewFormat failed, handle = " + queryHandle + ", view = " + i + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
						return;
					}
				}
			}
		}

		/// <summary>
		/// Clamps an index into the range 0 to maximum - 1. For example, (7, 5) gives 4, (-3, 5)
		/// gives 0, and (2, 0) gives Math.Max(-1, 0) = 0. An empty range therefore still yields
		/// index 0 rather than failing.
		/// </summary>
		private Int32 Truncate(Int32 number, Int32 maximum)
		{
			if (number >= maximum) return Math.Max(maximum - 1, 0);
			if (number < 0) return 0;
			return number;
		}

		private UInt32 Truncate(UInt32 number, UInt32 maximum)
		{
			if (number >= maximum) return (0 == maximum) ? 0 : (maximum - 1);
			return number;
		}

		/// <summary>
		/// Every caller throws from inside its own try block and catches the exception right away,
		/// so it never leaves a public method. It only carries the message to the trace.
		/// </summary>
		private void ThrowTorromexException(string text)
		{
			throw new Exception(text);
		}

		/// <summary>
		/// Read natively in the constructor and only read afterwards. This is the upper bound for
		/// every result index.
		/// </summary>
		private int count;
		/// <summary>
		/// Set by the constructor and overwritten by FormHeadwordToSelect, so Initial reflects the
		/// last successful match or reset.
		/// </summary>
		private int initial;
		private bool found;
		private int model;

		/// <summary>
		/// Bound used to clamp view indices in Headword and HeadwordViewFormat. Zero whenever the
		/// constructor stopped before reading it.
		/// </summary>
		private int headwordViewCount;
		private int[] headwordViewFormat;
		private int articleViewCount;
		private int[] articleViewFormat;

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>
		/// number of results that were found by the search action
		/// </value>
		public Int32 Count
		{
			get
			{
				return count;
			}
		}


		/// <summary>
		/// Gets the initial.
		/// </summary>
		/// <value>
		/// result to show initially
		/// </value>
		public Int32 Initial
		{
			get
			{
				return initial;
			}
		}


		/// <summary>
		/// Gets a value indicating whether found.
		/// </summary>
		/// <value>
		///   <c>true</c> if found; otherwise, <c>false</c>.
		/// </value>
		public Boolean Found
		{
			get
			{
				return found;
			}
		}


		/// <summary>
		/// Gets the model.
		/// </summary>
		/// <value>
		/// id of model where search was detected
		/// </value>
		public Int32 Model
		{
			get
			{
				return model;
			}
		}


		/// <summary>
		/// Gets the headword view count.
		/// </summary>
		/// <value>
		/// Number of available headword views
		/// </value>
		public Int32 HeadwordViewCount
		{
			get
			{
				return headwordViewCount;
			}
		}


		/// <summary>
		/// Gets the article view count.
		/// </summary>
		/// <value>
		/// Number of available article views
		/// </value>
		public Int32 ArticleViewCount
		{
			get
			{
				return articleViewCount;
			}
		}


		/// <summary>
		/// Properties the specified result.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <param name="property">The property.</param>
		/// <returns></returns>

		public String Property(Int32 result, TorromexWrapper.TorromexParameterId property)
		{
			// Out-of-range indices map to the nearest valid one rather than failing. For example,
			// result 10 with count 3 becomes 2, and with count 0 it becomes 0 and is still passed
			// to the native call.
			result = Truncate(result, this.count);

			string text = null;

			try
			{
				// Both checks test for a zero handle. After Dispose this branch is skipped and the
				// method returns null.
				if ((IntPtr.Zero != queryHandle) && (0 != queryHandle.ToInt64()))
				{
					TorromexWrapper.TorromexErr torromexErr;

					// The returned pointer refers to a native UTF-16 string that has to go back
					// through SearcherQueryPropertyRelease with the same handle, result and
					// property.
					IntPtr data = TorromexWrapper.SearcherQueryProperty(queryHandle, (uint)result, property, out torromexErr);
					if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
					{
						ThrowTorromexException(
							"SearcherQueryProperty failed, handle = " + queryHandle + ", result = " + result + ", property = " + property + ", error = " + torromexErr + ", errorcode = " +
							TorromexWrapper.GetLastError());
					}
					if ((IntPtr.Zero != data) && (0 != data.ToInt64()))
					{
						// PtrToStringUni copies up to the terminating null, so the managed text
						// stays valid after the native buffer is released below.
						text = Marshal.PtrToStringUni(data);
						// A failed release is only reported when the call returns false and the
						// error is not torromexErrNone.
						if (!TorromexWrapper.SearcherQueryPropertyRelease(queryHandle, (uint)result, property, data, out torromexErr) && (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr))
						{
							ThrowTorromexException(
								"SearcherQueryPropertyRelease failed, handle = " + queryHandle + ", result = " + result + ", property = " + property + ", data = " +
								data.ToInt64() + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
						}
					}
				}
			}
			catch (Exception exception)
			{
				// If the release fails, text was already assigned above, so the copied string is
				// still returned after this is logged.
				Trace.Instance.Error("Property(" + result + "," + property + ") failed: " + exception);
				Trace.Instance.Error(exception);
			}

			return text;
		}


		/// <summary>
		/// Headwords the view format.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <returns></returns>

		public Int32 HeadwordViewFormat(Int32 view)
		{
			// Plain text is the fallback when the constructor found no views or stopped before reading
			// them.
			if (this.headwordViewFormat == null) return (int)TorromexWrapper.TorromexFormat.torromexFormatText;

			// The array exists only when the count is positive, so the clamped index is in bounds.
			// For example, view 5 with two views reads index 1.
			view = Truncate(view, this.headwordViewCount);

			return this.headwordViewFormat[view];
		}


		/// <summary>
		/// Articles the view format.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <returns></returns>

		public Int32 ArticleViewFormat(Int32 view)
		{
			if (this.articleViewFormat == null) return (int)TorromexWrapper.TorromexFormat.torromexFormatText;

			// Same clamping as for headwords but bounded by the article view count. For example,
			// view -1 reads index 0.
			view = Truncate(view, this.articleViewCount);

			return this.articleViewFormat[view];
		}


		/// <summary>
		/// Forms the state of the headword to.
		/// </summary>
		/// <param name="pattern">The pattern.</param>
		/// <returns></returns>

		public Boolean FormHeadwordToSelect(string pattern)
		{
			// The view stays 0 throughout, so only the first headword view of each result is
			// compared.
			int view = 0, result = 0;
			string headword = string.Empty;

			try
			{
				if ((IntPtr.Zero != queryHandle) && (0 != queryHandle.ToInt64()))
				{
					// Results are tried in order and the first match wins. A later result with the
					// same prepared headword is never selected.
					for (result = 0; result < count; result++)
					{
						TorromexWrapper.TorromexErr torromexErr;

						IntPtr data = TorromexWrapper.SearcherQueryHeadword(queryHandle, (uint)result, (uint)view, true, out torromexErr);
						if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
						{
							ThrowTorromexException("SearcherQueryHeadword failed, handle = " + queryHandle + ", result = " + result + ", view = " + view + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
						}
						if ((IntPtr.Zero != data) && (0 != data.ToInt64()))
						{
							headword = Marshal.PtrToStringUni(data);

							if (!TorromexWrapper.SearcherQueryHeadwordRelease(queryHandle, (uint)result, (uint)view, data, out torromexErr) &&
								(TorromexWrapper.TorromexErr.torromexErrNone != torromexErr))
							{
								ThrowTorromexException("SearcherQueryHeadwordRelease failed, handle = " + queryHandle + ", result = " + result + ", view = " + view + ", data = " + data.ToInt64() + ", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
							}
						}

						// The comparison is exact and case-sensitive after PrepareWord strips the
						// markup. A null pattern throws here, and the catch turns that into a
						// false result.
						headword = PrepareWord(headword);
						if (pattern.Equals(headword))
						{
							// Makes Initial point at the matched result for later callers.
							initial = result;
							return true;
						}
					}

					// Reached only when a live handle produced no match. Without a handle, or
					// after an exception, initial keeps its previous value.
					initial = 0;
				}

			}
			catch (Exception exception)
			{
				Trace.Instance.Error("Headword(" + result + "," + view + ") failed: " + exception);
				Trace.Instance.Error(exception);
			}

			return false;
		}

		/// <summary>
		/// Prepares the word.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <returns></returns>
		private static string PrepareWord(string input)
		{
			string word = input;
			word = System.Text.RegularExpressions.Regex.Replace(word, "\u00AD", string.Empty);
			if (word.StartsWith("<b>")) word = word.Replace("<b>", string.Empty);

			int ix;
			// The test is > 0, not >= 0, so text that still starts with "<" after the steps above
			// is returned whole.
			if ((ix = word.IndexOf("<")) > 0)
			{
				word = word.Substring(0, ix);
			}

			return word;
		}

		/// <summary>
		/// Headword the specified result.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <param name="view">The view.</param>
		/// <returns></returns>

		public String Headword(Int32 result, Int32 view)
		{
			result = Truncate(result, this.count);
			view = Truncate(view, this.headwordViewCount);

			// Starts as String.Empty, so this method returns an empty string on a closed handle or
			// on failure, where Property and Article return null.
			string text = String.Empty;

			try
			{
				if ((IntPtr.Zero != queryHandle) && (0 != queryHandle.ToInt64()))
				{
					TorromexWrapper.TorromexErr torromexErr;

					IntPtr data = TorromexWrapper.SearcherQueryHeadword(queryHandle, (uint)result, (uint)view, true, out torromexErr);
					if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
					{
						ThrowTorromexException(
							"SearcherQueryHeadword failed, handle = " + queryHandle + ", result = " + result + ", view = " + view + ", error = " + torromexErr + ", errorcode = " +
							TorromexWrapper.GetLastError());
					}
					if ((IntPtr.Zero != data) && (0 != data.ToInt64()))
					{
						text = Marshal.PtrToStringUni(data);
						// The release uses the same result and view as the read. If it fails, the
						// exception is caught below after text is set, so the headword is still
						// returned.
						bool success = TorromexWrapper.SearcherQueryHeadwordRelease(queryHandle, (uint)result, (uint)view, data, out torromexErr);
						if (!success && (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr))
						{
							ThrowTorromexException(
								"SearcherQueryHeadwordRelease failed, handle = " + queryHandle + ", result = " + result + ", view = " + view + ", data = " + data.ToInt64() +
								", error = " + torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
						}
					}
				}
			}
			catch (Exception exception)
			{
				Trace.Instance.Error("Headword(" + result + "," + view + ") failed: " + exception);
				Trace.Instance.Error(exception);
			}

			return text;
		}


		/// <summary>
		/// Headwords the filter bits.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <param name="bitNo">The bit no.</param>
		/// <returns></returns>

		public Boolean HeadwordFilterBits(Int32 result, TorromexWrapper.TorromexFilterBitNo bitNo)
		{
			// Returns before clamping when the handle is zero. The check inside the try repeats
			// the same test.
			if (IntPtr.Zero == queryHandle) return false;

			result = Truncate(result, this.count);

			bool isSet = false;

			try
			{
				if ((IntPtr.Zero != queryHandle) && (0 != queryHandle.ToInt64()))
				{
					// This native call reports no error code, so only exceptions it raises reach
					// the catch block.
					isSet = TorromexWrapper.SearcherQueryFilterBitGet(queryHandle, bitNo, (uint)result);
				}
			}
			catch (Exception exception)
			{
				Trace.Instance.Error("HeadwordFilterBits(" + queryHandle + ", " + result + "," + bitNo + ") failed: " + exception);
				Trace.Instance.Error(exception);
			}

			return isSet;
		}


		/// <summary>
		/// Articles the specified result.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <param name="view">The view.</param>
		/// <param name="raw">If set to <c>true</c> [raw].</param>
		/// <returns></returns>

		public String Article(Int32 result, Int32 view, Boolean raw)
		{
			// Result and view are clamped independently, each against its own count.
			result = Truncate(result, this.count);
			view = Truncate(view, this.articleViewCount);

			string text = null;

			try
			{
				if ((IntPtr.Zero != queryHandle) && (0 != queryHandle.ToInt64()))
				{
					TorromexWrapper.TorromexErr torromexErr;

					// The raw flag is forwarded unchanged to the native article call.
					IntPtr data = TorromexWrapper.SearcherQueryArticle(queryHandle, (uint)result, (uint)view, raw, out torromexErr);
					if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
					{
						ThrowTorromexException(
							"SearcherQueryArticle failed, handle = " + queryHandle + ", result = " + result + ", view = " + view + ", error = " + torromexErr + ", errorcode = " +
							TorromexWrapper.GetLastError());
					}
					if ((IntPtr.Zero != data) && (0 != data.ToInt64()))
					{
						text = Marshal.PtrToStringUni(data);
						// A failed release is reported only when the call returns false and the
						// error is not torromexErrNone. The copied text is returned either way.
						if (!TorromexWrapper.SearcherQueryArticleRelease(queryHandle, (uint)result, (uint)view, data, out torromexErr) && (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr))
						{
							ThrowTorromexException(
								"SearcherQueryArticleRelease failed, handle = " + queryHandle + ", result = " + result + ", view = " + view + ", data = " + data.ToInt64() + ", error = " +
								torromexErr + ", errorcode = " + TorromexWrapper.GetLastError());
						}
					}
				}
			}
			catch (Exception exception)
			{
				Trace.Instance.Error("Article(" + result + "," + view + ") failed: " + exception);
				Trace.Instance.Error(exception);
			}

			return text;

		}


		/// <summary>
		/// Articles the identical.
		/// </summary>
		/// <param name="result1">The result1.</param>
		/// <param name="result2">The result2.</param>
		/// <param name="view">The view.</param>
		/// <returns></returns>

		public Boolean ArticleIdentical(Int32 result1, Int32 result2, Int32 view)
		{
			// Each index is clamped on its own. For example, with count 3, inputs 5 and 2 both
			// become 2, so a result is compared with itself.
			result1 = Truncate(result1, this.count);
			result2 = Truncate(result2, this.count);
			view = Truncate(view, this.articleViewCount);

			bool identical = false;

			try
			{
				if ((IntPtr.Zero != queryHandle) && (0 != queryHandle.ToInt64()))
				{
					TorromexWrapper.TorromexErr torromexErr;

					// Returns the native answer. If an error is also reported, the exception path
					// logs it but identical keeps the value already assigned.
					identical = TorromexWrapper.SearcherQueryArticleIdentical(queryHandle, (uint)result1, (uint)result2, (uint)view, out torromexErr);
					if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
					{
						ThrowTorromexException(
							"SearcherQueryArticleIdentical failed, handle = " + queryHandle + ", result1 = " + result1 + ", result2 = " + result2 + ", view = " + view + ", error = " + torromexErr +
							", errorcode = " + TorromexWrapper.GetLastError());
					}
				}
			}
			catch (Exception exception)
			{
				Trace.Instance.Error("ArticleIdentical failed: " + exception);
				Trace.Instance.Error(exception);
			}

			return identical;
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			TorromexWrapper.TorromexErr torromexErr;

			// Called regardless of the handle value, so a second Dispose passes IntPtr.Zero to the
			// native release.
			TorromexWrapper.SearcherQueryRelease(queryHandle, out torromexErr);
			if (TorromexWrapper.TorromexErr.torromexErrNone != torromexErr)
			{
				// A failed release is only traced, and the handle is still zeroed below.
				Trace.Instance.Error("SearcherQueryRelease() failed: " + torromexErr);
			}

			// Zeroing makes every accessor skip its native calls from now on.
			queryHandle = IntPtr.Zero;
		}
	}
}
