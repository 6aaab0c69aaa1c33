<?xml version="1.0" encoding="utf-8"?>
<!-- The host's security settings of the report XML: the roles of each authorization store and their members. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes"/>
  <xsl:template match="/HyperVReport">
    <h1>Host security</h1>
    <xsl:for-each select="HostSecurity/File">
      <h2><xsl:value-of select="@name"/></h2>
      <table>
        <xsl:for-each select=".//AzRole">
          <tr><td><xsl:value-of select="@Name"/></td><td><xsl:for-each select="Member"><xsl:value-of select="."/><br/></xsl:for-each></td></tr>
        </xsl:for-each>
      </table>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
