<?xml version="1.0" encoding="utf-8"?>
<!--
  Reduces a symbol collection index to its contents: the copy leaves out what a user sets for
  himself and what SymbolIndexManager.MergeIndex carries over from the user index, namely the
  library attributes active, previewwidth, previewheight, sympalwidth and sympalheight, the symbol
  attributes active, group, defaultwidth, defaultheight, angle and flip, and the symbol's
  colorSubst element. Everything else is copied unchanged.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="xml" omit-xml-declaration="yes"/>

	<xsl:template match="@*|node()">
		<xsl:copy>
			<xsl:apply-templates select="@*|node()"/>
		</xsl:copy>
	</xsl:template>

	<xsl:template match="/coachsym/symlib/@active|/coachsym/symlib/@previewwidth|/coachsym/symlib/@previewheight|/coachsym/symlib/@sympalwidth|/coachsym/symlib/@sympalheight"/>

	<xsl:template match="/coachsym/symlib/sym/@active|/coachsym/symlib/sym/@group|/coachsym/symlib/sym/@defaultwidth|/coachsym/symlib/sym/@defaultheight|/coachsym/symlib/sym/@angle|/coachsym/symlib/sym/@flip"/>

	<xsl:template match="/coachsym/symlib/sym/colorSubst"/>
</xsl:stylesheet>
