/*
 * Describes one row of a check run: the kind of check, its progress or result status, and a free
 * comment. The type is fixed at construction, while status and comment are set afterwards through
 * plain properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI
{
    public class IterationData
    {
        #region public Enumerations

        public enum CheckStatus
        {
            WAITING,
            PROCESSING,
            OK,
            ERROR,
            WARNING,
            NONE
        }

        public enum CheckType
        {
            Undefined,
            OutputSettingsUnicity,
            OutputPathLength,
            Conflicts,
            Conflict_Detail_valids,
            Conflict_Detail_problems,
            Conflict_Detail_sameOutputs,
            Conflict_Detail_ignored,
            LongOutputPathDetails
        }

        #endregion public Enumerations

        #region public Properties

        public CheckType Type
        { get { return m_type; } set { m_type = value; } }

        public CheckStatus Status
        { get { return m_Status; } set { m_Status = value; } }

        public string Comment
        { get { return m_Comment; } set { m_Comment = value; } }

        #endregion public Properties

        CheckType m_type;
        CheckStatus m_Status;
        string m_Comment;

        /// <summary>
        /// Status starts at WAITING, the enum's first value, and Comment stays null until it is
        /// set.
        /// </summary>
        public IterationData(CheckType type)
        {
            m_type = type;
        }
    }
}
