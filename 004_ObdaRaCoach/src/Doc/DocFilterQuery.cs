/*
 * Builds filter clauses for a SqlQuery, or an XPath predicate, from condition strings. Subclasses
 * add those strings in OnInitSql or OnInitXPath through the protected Where, Parameters and
 * OrderBy collections and SetMaxRows. Each Generate call runs Clear before calling the hook. As a
 * result, anything merged in by Combine or added before generation is gone once generation
 * finishes, and only what the hook adds is emitted.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;

using ObdaRa.Shared.DBToolKits.OleDb;

namespace ObdaRa.Coach.Doc
{
	public class DocFilterQuery
	{
		#region Members
		/// <summary>
		/// A plain DocFilterQuery whose hooks are empty, so it appends no clauses and sets MaxRows
		/// to 0.
		/// </summary>
		private static DocFilterQuery m_filterAll = null;

		private StringCollection m_where = null;
		private Hashtable m_parameters = null;
		private StringCollection m_orderBy = null;
		/// <summary>
		/// Combine treats 0 as unset; any positive value is a row limit.
		/// </summary>
		private int m_maxRows = 0;
		#endregion

		#region Construction and Access methods
        public static DocFilterQuery FilterAll
        {
            get
            {
                if (m_filterAll == null)
                {
                    m_filterAll = new DocFilterQuery();
                }
                return m_filterAll;
            }
        }

		/// <summary>
		/// Created on first use, while the Generate methods read the fields directly, so a
		/// collection that was never touched stays null and emits nothing.
		/// </summary>
		protected StringCollection Where
		{
			get
			{
				if (m_where == null)
				{
					m_where = new StringCollection();
				}
				return m_where;
			}
		}

		protected Hashtable Parameters
		{
			get
			{
				if (m_parameters == null)
				{
					m_parameters = new Hashtable();
				}
				return m_parameters;
			}
		}

		protected StringCollection OrderBy
		{
			get
			{
				if (m_orderBy == null)
				{
					m_orderBy = new StringCollection();
				}
				return m_orderBy;
			}
		}

        public int MaxRows => m_maxRows;

        protected void SetMaxRows(int maxRows)
		{
			m_maxRows = maxRows;
		}
		#endregion

		#region Generate Sql and XPath
		/// <summary>
		/// Appends the clauses to the caller's sql. For example, Where ["a=1","b=2"] and OrderBy
		/// ["x","y"] produce " WHERE (a=1) AND (b=2) ORDER BY x,y".
		/// </summary>
		public virtual void GenerateSql(SqlQuery qry,
			string tabName, ref StringBuilder sql)
		{
			Clear();
			OnInitSql(tabName);

			// construct the & terms
            if (m_where != null)
			{
				for (int i = 0; i < m_where.Count; i++)
				{
					if (i == 0)
					{
						sql.Append(" WHERE (");
					}
					else
					{
						sql.Append(" AND (");
					}
                    sql.Append(m_where[i]);
					sql.Append(')');
				}
			}

            // construct the order by terms
            if (m_orderBy != null)
            {
                for (int i = 0; i < m_orderBy.Count; i++)
                {
                    if (i == 0)
                    {
                        sql.Append(" ORDER BY ");
                    }
                    else
                    {
                        sql.Append(',');
                    }
                    sql.Append(m_orderBy[i]);
                }
            }
            if (m_parameters != null)
            {
                foreach (DictionaryEntry p in m_parameters)
                {
                    qry.SetParam((string)p.Key, p.Value);
                }
            }
            // Always assigned, so a 0 here overwrites any earlier limit on qry.
            qry.MaxRows = m_maxRows;
		}

		public virtual string GenerateXPath(string xpath)
		{
			Clear();
			OnInitXPath();
			if (m_where != null && m_where.Count > 0)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append('[');
				for (int i = 0; i < m_where.Count; i++)
				{
					if (i > 0)
					{
						sb.Append(" & ");
					}
					sb.Append(m_where[i]);
				}
				sb.Append(']');
				xpath = xpath + sb.ToString();
			}
			return xpath;
		}

		private void Clear()
		{
			m_where = null;
			m_parameters = null;
			m_orderBy = null;
			m_maxRows = 0;
		}

		protected virtual void OnInitSql(string tabName)
		{
		}

		protected virtual void OnInitXPath()
		{
		}
		#endregion

		#region Combining DocFilterQueries
		/// <summary>
		/// Combining a filter with itself is skipped, which also avoids enumerating a collection
		/// while adding to it. Parameters go through Hashtable.Add, so a key already present throws
		/// ArgumentException. For row limits the smaller positive value wins: 50 and 20 give 20,
		/// while 0 and 20 give 20.
		/// </summary>
		public void Combine(DocFilterQuery filterQuery)
		{
			if (filterQuery != this)
			{
				if (filterQuery.m_where != null)
				{
					if (m_where == null)
					{
						m_where = new StringCollection();
					}
					foreach (string whereString in filterQuery.m_where)
					{
						m_where.Add(whereString);
					}
				}
				if (filterQuery.m_parameters != null)
				{
					if (m_parameters == null)
					{
						m_parameters = new Hashtable(filterQuery.m_parameters.Count);
					}
					foreach (DictionaryEntry p in filterQuery.m_parameters)
					{
						m_parameters.Add(p.Key, p.Value);
					}
				}
                if (filterQuery.m_orderBy != null)
				{
					if (m_orderBy == null)
					{
						m_orderBy = new StringCollection();
					}
					foreach (string orderByString in filterQuery.OrderBy)
					{
						m_orderBy.Add(orderByString);
					}
				}
				if (filterQuery.m_maxRows > 0)
				{
					if (m_maxRows == 0)
					{
						m_maxRows = filterQuery.m_maxRows;
					}
					else
					{
						m_maxRows = Math.Min(m_maxRows, filterQuery.m_maxRows);
					}
				}
			}
		}
		#endregion
	}
}
