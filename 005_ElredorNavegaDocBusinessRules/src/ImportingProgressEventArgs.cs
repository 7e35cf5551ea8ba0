/*
 * Carries import progress in an event argument: the names of the current company and period, plus
 * counters for companies, for periods overall and for the period's relative position. The
 * constructor stores all eight values through the public properties. Each property reads and
 * writes its backing field with no checks, so a handler can change the values it receives.
 */
using Elredor.NavegaDoc.Data;
using System;

namespace Elredor.NavegaDoc.BusinessRules
{
    // Classe para el evento de progreso de importacion... 
    public class ImportingProgressEventArgs : EventArgs
    {
        private string _nameActualCompany;
        private string _nameActualPeriod;

        private int _actualCompany;
        private int _totalCompany;

        private int _actualPeriod;
        private int _totalPeriod;

        /// <summary>
        /// This relative pair is kept apart from actualPeriod and totalPeriod. Nothing here ties
        /// the two pairs together or checks that an actual value stays within its total.
        /// </summary>
        private int _relativeActualPeriod;
        private int _relativeTotalPeriod;

        /// <summary>
        /// The argument order differs from the field grouping: company counters, then the two
        /// names, then the overall period counters, then the relative ones. Swapping two int
        /// arguments still compiles, so callers must match this order.
        /// </summary>
        public ImportingProgressEventArgs(int actualCompany, int totalCompany, string nameActualCompany, string nameActualPeriod, int actualPeriod, int totalPeriod, int relativeActualPeriod, int relativeTotalPeriod)
        {
            this.actualCompany = actualCompany;
            this.totalCompany = totalCompany;

            this.nameActualCompany = nameActualCompany;
            this.nameActualPeriod = nameActualPeriod;
            this.relativeActualPeriod = relativeActualPeriod;
            this.relativeTotalPeriod = relativeTotalPeriod;

            this.actualPeriod = actualPeriod;
            this.totalPeriod = totalPeriod;

        }

        public string nameActualCompany
        {
            get { return _nameActualCompany; }
            set { _nameActualCompany = value; }
        }

        public string nameActualPeriod
        {
            get { return _nameActualPeriod; }
            set { _nameActualPeriod = value; }
        }

        public int actualCompany
        {
            get { return _actualCompany; }
            set { _actualCompany = value; }
        }

        public int totalCompany
        {
            get { return _totalCompany; }
            set { _totalCompany = value; }
        }

        public int actualPeriod
        {
            get { return _actualPeriod; }
            set { _actualPeriod = value; }
        }

        public int totalPeriod
        {
            get { return _totalPeriod; }
            set { _totalPeriod = value; }
        }

        public int relativeActualPeriod
        {
            get { return _relativeActualPeriod; }
            set { _relativeActualPeriod = value; }
        }

        public int relativeTotalPeriod
        {
            get { return _relativeTotalPeriod; }
            set { _relativeTotalPeriod = value; }
        }
    }    
}
