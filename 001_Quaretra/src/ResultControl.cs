/*
 * Keeps a count and a best flag for each judgement grade of a result while the control is open.
 * Open builds NoteList with one Note per NOTE_TYPE value below MaxNum, with indexes 0 to 3 in
 * grade order, and Close drops the list. ClearNoteList zeroes the entries and restores that order.
 */
#region

using System;
using Ext.Collection.AntiGC;
using Ext.Event;
using UnityEngine;

#endregion


namespace Quaretra
{
    public class ResultControl
    {
        //
        //----------------------------------------------------------------------
        #region PROPERTY

        /// <summary>
        ///     접속 여부를 가집니다. 
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// MaxNum is not a grade but the number of grades, and Open uses it as the list size.
        /// </summary>
        public enum NOTE_TYPE
        {
            SuperPerfect,
            Perfect,
            Good,
            Miss,
            MaxNum
        }

        #endregion

        /// <summary>
        /// NoteList is null before Open and after Close, so this must only run while the control is
        /// open.
        /// </summary>
        public static void ClearNoteList()
        {
            for (int i = 0; i < NoteList.Count; ++i)
            {
                Note note = NoteList[i];
                note.Count = 0;
                note.IsBest = false;
            }

            // Sorting by Index puts each note back at the position of its NOTE_TYPE value, for
            // example the Good note at 2, even if callers reordered the list.
            NoteList.Sort((l, r) =>
            {
                if (l.Index > r.Index) return 1;
                else if (l.Index < r.Index) return -1;
                return 0;
            });
        }

        public class Note
        {
            public Note(int index)
            {
                this.Index = index;
                this.Count = 0;
                this.IsBest = false;
            }

            public int Index { get; private set; }
            public string NoteURL { get; private set; }
            public string NotePath { get; private set; }
            public int Count { get; set; }
            public bool IsBest { get; set; }
        }

        public static FastArray<Note> NoteList { get; private set; }

        //
        //----------------------------------------------------------------------
        #region PREDICATE

        /// <summary>
        ///     접속합니다. 
        /// </summary>
        public static void Open()
        {
            Close();

            IsOpened = true;

            NoteList = new FastArray<Note>((int)(NOTE_TYPE.MaxNum));

            for (int i = 0, cacheSize = (int)(NOTE_TYPE.MaxNum); i < cacheSize; i++)
            {
                Note note = new Note(i);

                NoteList.Add(note);
            }                        
        }

        /// <summary>
        ///     접속을 해제합니다. 
        /// </summary>
        public static void Close()
        {
            if(IsOpened)
            {
                IsOpened = false;

                NoteList = null;
            }
        }

        #endregion
    }
}
