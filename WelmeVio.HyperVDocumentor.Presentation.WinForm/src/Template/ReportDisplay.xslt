<?xml version="1.0" encoding="utf-8"?>
<!-- The virtual machines of the report XML (see GuestVirtualMachineService.GenerateHtmlReport). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes"/>
  <xsl:template match="/HyperVReport">
    <h1>Hyper-V host <xsl:value-of select="@host"/></h1>
    <xsl:for-each select="VirtualMachine/configuration">
      <h2><xsl:value-of select="properties/name"/></h2>
      <table>
        <tr><td>Identifier</td><td><xsl:value-of select="properties/global_id"/></td></tr>
        <tr><td>Processors</td><td><xsl:value-of select="settings/processors/count"/></td></tr>
        <tr><td>Memory (MB)</td><td><xsl:value-of select="settings/memory/bank/size"/></td></tr>
        <tr><td>Notes</td><td><xsl:value-of select="properties/notes"/></td></tr>
      </table>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
